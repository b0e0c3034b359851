/*
 * Holds age-verification data read from a JSON object: an age group code matching the AGE_GROUP
 * constants, a birthday string and a limit value, each returned by a getter. The empty constructor
 * gives group 0 (unsubmitted), an empty birthday and a limit of zero.
 */
using System.Collections;
using GGLVendor;

/// <summary>
/// Age Verification
/// ※ C#3.0以上向け
/// </summary>
namespace QuaviNex
{
    public class AgeVerification : PluginObjectBase
    {
        public const int AGE_GROUP_UNSUBMITTED = 0;
        public const int AGE_GROUP_UNKNOWN = AGE_GROUP_UNSUBMITTED;
        public const int AGE_GROUP_MINOR_JUNIOR = 1;
        public const int AGE_GROUP_MINOR_SENIOR = 2;
        public const int AGE_GROUP_ADULT = 3;

        // UnityPlayer生成情報格納情報の中から、Age Verification情報を取得するためのKEY情報
        private const string KEY_GROUP = "age_group";
        private const string KEY_BIRTHDAY = "birthday";
        private const string KEY_LIMIT = "limit";

        private int mAgeGroup;
        private string mBirthday;
        private double mLimit;

        public AgeVerification() {
            mAgeGroup = AGE_GROUP_UNSUBMITTED;
            mBirthday = string.Empty;
            mLimit = 0.0d;
        }

        /// <summary>
        /// The decoded table goes into the inherited mJsonData before any field is read. A birthday
        /// that is absent or not a JSON string becomes null through the as cast, and the raw JSON
        /// is logged only in debug builds.
        /// </summary>
        public AgeVerification(string json) {
            mJsonData = MiniJSON.JsonDecode(json) as Hashtable;

            if (UnityEngine.Debug.isDebugBuild) {
                UnityEngine.Debug.Log(">>>> [C# layer] AgeVerification json[" + json + "]");
            }

            mAgeGroup = readAsInt(KEY_GROUP);
            mBirthday = mJsonData[KEY_BIRTHDAY] as string;
            mLimit = readAsDouble(KEY_LIMIT);
        }

        public int getGroup() {
            return mAgeGroup;
        }

        public string getBirthday() {
            return mBirthday;
        }

        public double getLimit() {
            return mLimit;
        }
    }
}

/*
 * Wraps a JSON fault notice: a status string that getStatus converts to int for comparison with
 * STATUS_ACTIVE, STATUS_FAULT or STATUS_RESTORED, and start and end times that are returned as raw
 * strings without parsing.
 */
using System.Collections;
using GGLVendor;

/// <summary>
/// ゲーム内障害通知の結果取得
/// ※ C#3.0以上向け
/// </summary>
namespace QuaviNex
{
    public class FaultReport : PluginObjectBase
    {
        public const int STATUS_ACTIVE = 0;
        public const int STATUS_FAULT = 1;
        public const int STATUS_RESTORED = 2;

        // UnityPlayer生成情報格納情報の中から、ゲーム内障害情報を取得するための
        // KEY情報
        private const string KEY_STATUS = "fault_status";
        private const string KEY_START_DATATIME = "fault_start_datatime";
        private const string KEY_END_DATATIME = "fault_end_datatime";

        private string mStatus;
        private string mStart;
        private string mEnd;

        public FaultReport()
        {
            mStatus = string.Empty;
            mStart = string.Empty;
            mEnd = string.Empty;
        }

        /// <summary>
        /// Values that are absent or not JSON strings become null here, whereas the empty
        /// constructor uses empty strings, so callers of getStartTime and getEndTime can see
        /// either.
        /// </summary>
        public FaultReport(string json)
        {
            mJsonData = MiniJSON.JsonDecode(json) as Hashtable;
            mStatus = mJsonData[KEY_STATUS] as string;
            mStart = mJsonData[KEY_START_DATATIME] as string;
            mEnd = mJsonData[KEY_END_DATATIME] as string;
        }

        public int getStatus()
        {
            return convertToInt(mStatus);
        }

        public string getStartTime()
        {
            return mStart;
        }

        public string getEndTime()
        {
            return mEnd;
        }
    }
}

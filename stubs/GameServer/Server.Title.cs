// Stand-in for the game server: the title's, character creation's and the login bonus's routes.
using System.Collections.Generic;

namespace GameServer
{
    public partial class Server
    {
        partial void AddTitleRoutes()
        {
            _routes["/check"] = (user, req) => "ok";
            _routes["/asset/version"] = (user, req) => new Dictionary<string, object> { ["master_version"] = MasterVersion };
            _routes["/user/data"] = (user, req) => UserData(user);
            _routes["/login/bonus"] = (user, req) => LoginBonus(user);
            // Character creation (/tutorial/start, once, unless the device's earlier user remakes it: reset_flag)
            // and the look changed from the town (/character/imagechange).
            _routes["/tutorial/start"] = (user, req) =>
            {
                if (user.Tutorial > 0 && Int(req, "reset_flag") == 0) return Fail(ErrorTutorialDone, "character already made", user.Tutorial);
                user.Tutorial = 1;
                user.Skip = Str(req, "skip") == "true" ? 1 : 0;
                GiveUserInit(user, 1);
                return MakeCharacter(user, req);
            };
            _routes["/character/imagechange"] = MakeCharacter;
        }

        object MakeCharacter(User user, System.Text.Json.JsonElement req)
        {
            user.Name = Str(req, "name");
            user.Gender = Int(req, "gender");
            user.Hair = Int(req, "hair");
            user.Face = Int(req, "face");
            user.Voice = Int(req, "voice");
            return new Dictionary<string, object> { ["t_user"] = TUser(user), ["t_user_character"] = TUserCharacter(user), ["t_user_equip"] = user.Table("t_user_equip"), ["t_user_equip_slot"] = user.Table("t_user_equip_slot"), ["t_user_status"] = TUserStatus(user) };
        }
    }
}

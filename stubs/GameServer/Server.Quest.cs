// Stand-in for the game server: quests, maps and battles.
using System.Collections.Generic;

namespace GameServer
{
    public partial class Server
    {
        partial void AddQuestRoutes()
        {
            _routes["/quest/active"] = (user, req) => new Dictionary<string, object> { ["active"] = new Dictionary<string, object> { ["end_flag"] = true }, ["t_user_equip_record"] = new object[0] };
        }
    }
}

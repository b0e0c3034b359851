// Stand-in for the game server: the town, its rooms, novels, news and migration.
using System.Collections.Generic;

namespace GameServer
{
    public partial class Server
    {
        partial void AddTownRoutes()
        {
            _routes["/information/town"] = (user, req) => new Dictionary<string, object> { ["m_announce"] = new object[0], ["m_banner"] = new object[0] };
        }
    }
}

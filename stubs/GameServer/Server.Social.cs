// Stand-in for the game server: friends, ranking, the exercise hall and chat.
using System.Collections.Generic;

namespace GameServer
{
    public partial class Server
    {
        partial void AddSocialRoutes()
        {
            _routes["/friend/index"] = (user, req) => new Dictionary<string, object> { ["friend_list"] = new object[0] };
        }
    }
}

// Stand-in for the game's account server, a sign-in service: each nickname's role, kept in memory.
using System.Collections.Generic;

public static class AccountServer
{
    static Dictionary<string, string> roles = new Dictionary<string, string>();

    // Everyone has the default role unless one is set.
    public static string GetRole(string nickName)
    {
        return roles.TryGetValue(nickName, out var role) ? role : "Default";
    }

    public static void SetRole(string nickName, string role)
    {
        roles[nickName] = role;
    }
}

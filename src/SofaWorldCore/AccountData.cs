/*
 * Account role, Default unless set; PlayerData parses the server's role string into it.
 */
namespace SofaWorldCore
{
    public class AccountData
    {
        public enum Role
        {
            Default,
            Henk
        }

        public Role role = Role.Default;
    }
}

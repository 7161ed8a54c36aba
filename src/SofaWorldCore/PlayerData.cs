using Photon.Pun;

namespace SofaWorldCore
{
    public class PlayerData
    {
        public static PlayerData currentUser = new PlayerData();

        public AccountData accountData = new AccountData();

        /// <summary>
        /// Asks the account server for this player's account data again.
        /// </summary>
        public void ReloadAccountData()
        {
            accountData.role = (AccountData.Role)System.Enum.Parse(typeof(AccountData.Role), AccountServer.GetRole(PhotonNetwork.NickName));
        }
    }
}

using UnityEngine;

public class SettingsManager : MonoBehaviour
{
    /// <summary>
    /// Applies the saved mouse sensitivities to the local player's camera.
    /// </summary>
    public void LoadFromPlayerPrefs()
    {
        TTCameraLogic cameraLogic = TTStayinAlive.LocalPlayerInstance.GetComponent<TTCameraLogic>();
        if (PlayerPrefs.HasKey("MouseXSensitivity"))
            cameraLogic.yawSpeed = PlayerPrefs.GetFloat("MouseXSensitivity");
        if (PlayerPrefs.HasKey("MouseYSensitivity"))
            cameraLogic.pitchSpeed = PlayerPrefs.GetFloat("MouseYSensitivity");
    }
}

/*
 * A single static flag, which GameScene.Load sets to false.
 */
namespace SofaWorldCore
{
    public static class PlayerStateInfo
    {
        public static bool isInMenu;
    }
}

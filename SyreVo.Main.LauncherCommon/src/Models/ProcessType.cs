/*
 * Distinguishes master and replica processes with explicit values starting at 1.
 */
namespace SyreVo.Main.LauncherCommon.Models {
    public enum ProcessType {
        Master = 1,
        Replica = 2,
    }
}

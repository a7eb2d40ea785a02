using System;

namespace SyreVo.Service.Gateway.Service.Abstract
{
    /// <summary>
    /// This interface contact the support to migrate JavaGw to SyreVo
    /// </summary>
    internal interface IJavaGwService
    {
        /// <summary>
        /// This method will read installation settings from the JavaGw database
        /// </summary>
        /// <param name="tmmsDbPath"></param>
        /// <returns></returns>
        JavaGwSettings ReadJavaGwSettings(string tmmsDbPath);

        /// <summary>
        /// This method will trigger uninstall for JavaGw and will call the handler after uninstall.
        /// </summary>
        /// <param name="javaGwPath"></param>
        /// <param name="onUninstalled"></param>
        /// <returns></returns>
        bool UninstallJavaGw(string javaGwPath, Action onUninstalled);
    }
}

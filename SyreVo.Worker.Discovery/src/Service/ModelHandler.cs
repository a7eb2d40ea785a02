using System;
using System.Collections.Generic;

namespace SyreVo.Worker.Discovery.Service
{
    /// <summary>
    /// Models that discovery leaves out (matched by base model name, case-insensitive).
    /// The tree names no list, so none is ignored unless one is added here.
    /// </summary>
    public class ModelHandler
    {
        private static readonly ModelHandler Instance = new ModelHandler();

        private readonly ISet<string> ignoredModels = new HashSet<string>(StringComparer.OrdinalIgnoreCase);

        public static ModelHandler getModelHandler()
        {
            return Instance;
        }

        public bool isIgnoredDeviceModel(string baseModelName)
        {
            return !string.IsNullOrEmpty(baseModelName) && ignoredModels.Contains(baseModelName);
        }
    }
}

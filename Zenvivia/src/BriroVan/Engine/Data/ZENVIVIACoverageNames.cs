using Zenvivia.Printing;

namespace BriroVan.Engine.Data
{
    /// <summary>The values reported as coverages, named and numbered as their AuditField.</summary>
    public enum ZENVIVIACoverageNames
    {
        Percentage = AuditField.Percentage
    }
}

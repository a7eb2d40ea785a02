/*
 * Declares no members, so every request comes from the base constructor.
 */
namespace SyreVo.Worker.EvriZa.Services.Counters
{
    public class JalrovikPostRequestConstructor : Abstract.PostCounterRequestConstructor
    {
    }
}

/*
 * One-method logging sink, so the update steps can write messages without depending on where they
 * go.
 */
namespace SyreVo.Main.Update.Helpers.Abstract
{
	internal interface ILogger
	{
		void Write(string message);
	}
}

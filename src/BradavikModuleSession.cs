/*
 * Empty session type, returned by the module's SessionType property.
 */
namespace Celeste.Mod.Bradavik;

public class BradavikModuleSession : EverestModuleSession
{
}

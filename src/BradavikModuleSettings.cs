/*
 * Empty settings type, returned by the module's SettingsType property.
 */
namespace Celeste.Mod.Bradavik;

public class BradavikModuleSettings : EverestModuleSettings
{
}

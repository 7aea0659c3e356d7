/*
 * Empty save data type, returned by the module's SaveDataType property.
 */
namespace Celeste.Mod.Bradavik;

public class BradavikModuleSaveData : EverestModuleSaveData
{
}

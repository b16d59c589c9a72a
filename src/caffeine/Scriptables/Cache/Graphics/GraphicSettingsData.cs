/*
 * Holds the chosen pipeline label stored by GraphicSettings; defaults to Built-In.
 */
namespace Caffeine.Scriptables.Cache.Graphics
{
    [System.Serializable]
    public class GraphicSettingsData
    {
        public string EnabledPipelineName = "Built-In";
    }
}

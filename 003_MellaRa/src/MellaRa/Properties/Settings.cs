using System.Configuration;

namespace MellaRa.Properties
{
    /// <summary>
    /// Each setting's getter and setter use the key LookupKeys.Get(id), while ApplicationSettingsBase
    /// knows the setting under its property's name: each is registered also under its key, as a copy
    /// of its own property (type, default, provider).
    /// </summary>
    internal sealed partial class Settings
    {
        public Settings()
        {
            AddKey(nameof(BufferSize), 19738);
            AddKey(nameof(LimitPointCount1), 19821);
            AddKey(nameof(LimitPointCountDraft1), 19838);
            AddKey(nameof(PointCountMax1), 19796);
            AddKey(nameof(PointCountMaxDraft1), 19803);
            AddKey(nameof(ZoomCoefficient1), 19127);
            AddKey(nameof(Photorefractive), 19072);
            AddKey(nameof(SpeedFactor), 19088);
            AddKey(nameof(RejectWaterSurfacePointsThickness), 19172);
        }

        private void AddKey(string property, int id)
        {
            Properties.Add(new SettingsProperty(Properties[property]) { Name = LookupKeys.Get(id) });
        }
    }
}

namespace uxLib.AppConfigurator
{
    /// <summary>
    /// A part of the application that takes its settings from the configuration.
    /// </summary>
    public interface IAppConfigService
    {
        void ApplyConfig(AppConfig config);
    }
}

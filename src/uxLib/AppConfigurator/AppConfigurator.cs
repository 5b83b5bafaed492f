using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace uxLib.AppConfigurator
{
    /// <summary>
    /// Remote configuration of the application. The game's subclass registers the services, gives the
    /// default configuration, keeps the last downloaded one and names the address to download it from.
    /// </summary>
    public abstract class AppConfigurator : MonoBehaviour
    {
        private static AppConfigurator _instance;

        public static AppConfigurator Instance
        {
            get
            {
                // The instance is looked up once and cached. When none is in the scene it stays
                // null and is looked up again on the next access.
                if (_instance == null)
                {
                    _instance = FindObjectOfType<AppConfigurator>();
                }
                return _instance;
            }
        }

        private readonly List<IAppConfigService> _services = new List<IAppConfigService>();

        /// <summary>
        /// Where the current configuration is downloaded from.
        /// </summary>
        public abstract string Url { get; }

        protected abstract void RegisterServices();

        protected abstract AppConfig LoadDefaultConfig();

        /// <summary>
        /// The configuration saved by <see cref="SaveConfig"/>, or null when there is none.
        /// </summary>
        protected abstract AppConfig LoadConfig();

        protected abstract void SaveConfig(AppConfig config);

        /// <summary>
        /// Services must be registered before Load, which applies a configuration only to the
        /// services already added. An override has to call this base.
        /// </summary>
        protected virtual void Awake()
        {
            RegisterServices();
        }

        protected void AddService(IAppConfigService service)
        {
            _services.Add(service);
        }

        /// <summary>
        /// Applies the saved configuration (the default one when none is saved) to every service, then
        /// downloads the current one from <see cref="Url"/>, applies it and saves it.
        /// </summary>
        public void Load()
        {
            AppConfig config = LoadConfig();
            if (config == null)
            {
                config = LoadDefaultConfig();
            }
            // This is applied before the download starts, so services are configured even if the
            // download fails or never returns.
            ApplyConfig(config);

            StartCoroutine(Download());
        }

        private void ApplyConfig(AppConfig config)
        {
            foreach (IAppConfigService service in _services)
            {
                service.ApplyConfig(config);
            }
        }

        private IEnumerator Download()
        {
            WWW www = new WWW(Url);
            yield return www;

            // On failure, the earlier configuration stays applied and nothing is saved.
            if (!string.IsNullOrEmpty(www.error))
            {
                Debug.Log("AppConfigurator: the configuration could not be downloaded: " + www.error);
                www.Dispose();
                yield break;
            }

            AppConfig config = new AppConfig(www.text);
            www.Dispose();
            ApplyConfig(config);
            // The configuration is saved only after a successful download, so the next Load starts
            // from it.
            SaveConfig(config);
        }
    }
}

/*
 * Maps a ConfigurationStrategy value to one of two injected strategy instances. The same instances
 * are returned on every call, so all callers of the factory share them. Any other value, including
 * an undefined integer cast to the enum, throws ArgumentOutOfRangeException.
 */
namespace CalleTro.DeviceApiHub.BaseStation.Services
{
    public class BaseStationConfigurationStrategyFactory
    {
        private readonly BaseStationPullConfigurationStrategy _baseStationPullConfigurationStrategy;
        private readonly BaseStationPushConfigurationStrategy _baseStationPushConfigurationStrategy;

        public BaseStationConfigurationStrategyFactory(BaseStationPullConfigurationStrategy baseStationPullConfigurationStrategy, BaseStationPushConfigurationStrategy baseStationPushConfigurationStrategy)
        {
            _baseStationPullConfigurationStrategy = baseStationPullConfigurationStrategy;
            _baseStationPushConfigurationStrategy = baseStationPushConfigurationStrategy;
        }

        public IBaseStationConfigurationStrategy GetStrategy(ConfigurationStrategy strategy)
        {
            switch (strategy)
            {
                case ConfigurationStrategy.Pull:
                    return _baseStationPullConfigurationStrategy;

                case ConfigurationStrategy.Push:
                    return _baseStationPushConfigurationStrategy;

                default:
                    // Reached for any value other than Pull or Push, for example
                    // (ConfigurationStrategy)99.
                    throw new ArgumentOutOfRangeException(nameof(strategy), strategy, null);
            }
        }
    }
}

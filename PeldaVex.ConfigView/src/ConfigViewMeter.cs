/*
 * Three abstract base classes let meter types built on `Meter`, `MeterWithSingleRegisterVersion`
 * or `MeterWithDualRegisterVersion` all serve as `IConfigViewMeter`. Each one passes its
 * `ConfigurationCommunication` to its base and leaves `Registers` to subclasses. The two
 * setup-loop calls go through `MeterCommunication`, cast to `ConfigurationCommunication`. The
 * three bodies are identical, so any change to setup-loop handling has to be repeated in each
 * class.
 */
using System.Collections.Generic;
using PeldaVex.Common;

namespace PeldaVex.ConfigView
{
    public abstract class ConfigViewMeter : Meter, IConfigViewMeter
    {
        public ConfigViewMeter(ConfigurationCommunication loggerInteraction) : base(loggerInteraction)
        {
        }

        /// <summary>
        /// Supplies the register tabs that `ConfigurationViewModel` sorts and wraps in view models;
        /// each element must be a `RegisterTab` or that cast fails.
        /// </summary>
        public abstract List<IRegisterTab> Registers { get; }

        /// <summary>
        /// The cast throws `InvalidCastException` if `MeterCommunication` holds another type. The
        /// first output of `EnterSetupMode` is discarded, so callers only get the success flag and
        /// error text.
        /// </summary>
        public virtual bool EnterSetupLoop(out string errorMessage, out string stackTraceIfError) => ((ConfigurationCommunication)MeterCommunication).EnterSetupMode(15, out _, out errorMessage, out stackTraceIfError);

        public virtual bool IsSetupLoopPossible(out string errorMessage, out string stackTraceIfError) => ((ConfigurationCommunication)MeterCommunication).IsSetupLoopPossible(out errorMessage, out stackTraceIfError);

    }
    /// <summary>
    /// Same setup-loop contract as `ConfigViewMeter`, built on the single-register-version meter
    /// base.
    /// </summary>
    public abstract class ConfigViewMeterSingleRegisterVersion: MeterWithSingleRegisterVersion, IConfigViewMeter
    {
        public ConfigViewMeterSingleRegisterVersion(ConfigurationCommunication loggerInteraction) :base(loggerInteraction)
        {
            
        }
        public abstract List<IRegisterTab> Registers { get; }
        public virtual bool EnterSetupLoop(out string errorMessage, out string stackTraceIfError) => ((ConfigurationCommunication)MeterCommunication).EnterSetupMode(15, out _, out errorMessage, out stackTraceIfError);
        public virtual bool IsSetupLoopPossible(out string errorMessage, out string stackTraceIfError) => ((ConfigurationCommunication)MeterCommunication).IsSetupLoopPossible(out errorMessage, out stackTraceIfError);
    }

    /// <summary>
    /// Same setup-loop contract as `ConfigViewMeter`, built on the dual-register-version meter
    /// base.
    /// </summary>
    public abstract class ConfigViewMeterDualRegisterVersion: MeterWithDualRegisterVersion, IConfigViewMeter
    {
        public ConfigViewMeterDualRegisterVersion(ConfigurationCommunication loggerInteraction) :base(loggerInteraction)
        {
            
        }
        public abstract List<IRegisterTab> Registers { get; }
        public virtual bool EnterSetupLoop(out string errorMessage, out string stackTraceIfError) => ((ConfigurationCommunication)MeterCommunication).EnterSetupMode(15, out _, out errorMessage, out stackTraceIfError);
        public virtual bool IsSetupLoopPossible(out string errorMessage, out string stackTraceIfError) => ((ConfigurationCommunication)MeterCommunication).IsSetupLoopPossible(out errorMessage, out stackTraceIfError);
    }
}

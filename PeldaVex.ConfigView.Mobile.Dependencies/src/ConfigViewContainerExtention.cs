/*
 * Registers each config view meter class in a Unity container under a string key, so that code
 * holding a meter's type name can ask the container for the matching IConfigViewMeter. All of the
 * work happens in Initialize, which Unity calls once the extension has been added to a container.
 * Nothing here resolves an instance. Each key comes from nameof, so it is the simple type name,
 * and no two registrations share a key.
 */
using Unity;
using Unity.Extension;
using PeldaVex.ConfigView;
using PeldaVex.ConfigView.flowIQx2xx;
using PeldaVex.ConfigView.MidenoValve;
using PeldaVex.ConfigView.KWM;
using PeldaVex.ConfigView.MC21;
using PeldaVex.ConfigView.MC302;
using PeldaVex.ConfigView.MC303;
using PeldaVex.ConfigView.MC402;
using PeldaVex.ConfigView.MC403;
using PeldaVex.ConfigView.MC601;
using PeldaVex.ConfigView.MC602;
using PeldaVex.ConfigView.MC603;
using PeldaVex.ConfigView.MC801;
using PeldaVex.ConfigView.MC803;
using PeldaVex.ConfigView.PressureSensor;
using PeldaVex.ConfigView.READyGateway;

namespace PeldaVex.ConfigView.Mobile.Dependencies
{
    /// <summary>
    /// As a UnityContainerExtension, this class registers nothing until it is added to a container.
    /// Container then refers to that container.
    /// </summary>
    public class ConfigViewContainerExtention : UnityContainerExtension
    {
        /// <summary>
        /// Each RegisterType call maps IConfigViewMeter to one concrete class under a name. No
        /// lifetime manager is given, so Unity's default transient lifetime applies and every
        /// Resolve&lt;IConfigViewMeter&gt;(key) builds a new instance. A later registration under
        /// an existing key would replace the earlier one, so keys must stay unique across this
        /// method.
        /// </summary>
        protected override void Initialize()
        {
            // FlowIQ2250 and FlowIQ3250 are found through the flowIQx2xx using directive. Their
            // keys begin with a capital F, while the MC21 flowIQ keys below begin with a
            // lower-case f, and a lookup string has to match that casing.
            Container.RegisterType<IConfigViewMeter, FlowIQ2250>(nameof(FlowIQ2250));
            Container.RegisterType<IConfigViewMeter, FlowIQ3250>(nameof(FlowIQ3250));
            // nameof yields only the last identifier whether it names the namespace or the class,
            // so this key is "MidenoValve" either way. The same holds for the PressureSensor and
            // READyGateway entries below.
            Container.RegisterType<IConfigViewMeter, PeldaVex.ConfigView.MidenoValve.MidenoValve>(nameof(MidenoValve));
            // A fully qualified nameof gives the same result as the short form:
            // nameof(PeldaVex.ConfigView.KWM.KWM2170) yields "KWM2170". The namespace never
            // becomes part of a key.
            Container.RegisterType<IConfigViewMeter, PeldaVex.ConfigView.KWM.KWM2170>(nameof(PeldaVex.ConfigView.KWM.KWM2170));
            Container.RegisterType<IConfigViewMeter, PeldaVex.ConfigView.KWM.KWM2200>(nameof(PeldaVex.ConfigView.KWM.KWM2200));
            Container.RegisterType<IConfigViewMeter, PeldaVex.ConfigView.KWM.KWM2210>(nameof(PeldaVex.ConfigView.KWM.KWM2210));
            Container.RegisterType<IConfigViewMeter, PeldaVex.ConfigView.KWM.KWM2220>(nameof(PeldaVex.ConfigView.KWM.KWM2220));
            Container.RegisterType<IConfigViewMeter, PeldaVex.ConfigView.KWM.KWM2230>(nameof(PeldaVex.ConfigView.KWM.KWM2230));
            Container.RegisterType<IConfigViewMeter, PeldaVex.ConfigView.KWM.KWM3220>(nameof(PeldaVex.ConfigView.KWM.KWM3220));
            Container.RegisterType<IConfigViewMeter, PeldaVex.ConfigView.KWM.KWM3230>(nameof(PeldaVex.ConfigView.KWM.KWM3230));
            // The short name flowIQ2100 is resolved through the using directives, and the key is
            // "flowIQ2100", just as with the qualified form. If a second imported namespace also
            // declared that name, this line would fail to compile as ambiguous rather than pick
            // one.
            Container.RegisterType<IConfigViewMeter, PeldaVex.ConfigView.MC21.flowIQ2100>(nameof(flowIQ2100));
            Container.RegisterType<IConfigViewMeter, PeldaVex.ConfigView.MC21.flowIQ2100Encoded>(nameof(flowIQ2100Encoded));
            Container.RegisterType<IConfigViewMeter, PeldaVex.ConfigView.MC21.flowIQ2101Cold>(nameof(PeldaVex.ConfigView.MC21.flowIQ2101Cold));
            Container.RegisterType<IConfigViewMeter, PeldaVex.ConfigView.MC21.flowIQ2101ColdWiredMBus>(nameof(PeldaVex.ConfigView.MC21.flowIQ2101ColdWiredMBus));
            Container.RegisterType<IConfigViewMeter, PeldaVex.ConfigView.MC21.flowIQ2101Hot>(nameof(PeldaVex.ConfigView.MC21.flowIQ2101Hot));
            Container.RegisterType<IConfigViewMeter, PeldaVex.ConfigView.MC21.flowIQ2101HotWiredMBus>(nameof(PeldaVex.ConfigView.MC21.flowIQ2101HotWiredMBus));
            Container.RegisterType<IConfigViewMeter, PeldaVex.ConfigView.MC21.flowIQ2102Cold>(nameof(PeldaVex.ConfigView.MC21.flowIQ2102Cold));
            Container.RegisterType<IConfigViewMeter, PeldaVex.ConfigView.MC21.flowIQ2102Hot>(nameof(PeldaVex.ConfigView.MC21.flowIQ2102Hot));
            Container.RegisterType<IConfigViewMeter, PeldaVex.ConfigView.MC21.flowIQ2103Cold>(nameof(PeldaVex.ConfigView.MC21.flowIQ2103Cold));
            Container.RegisterType<IConfigViewMeter, PeldaVex.ConfigView.MC21.flowIQ2103Hot>(nameof(PeldaVex.ConfigView.MC21.flowIQ2103Hot));
            Container.RegisterType<IConfigViewMeter, PeldaVex.ConfigView.MC21.flowIQ3100>(nameof(flowIQ3100));
            Container.RegisterType<IConfigViewMeter, PeldaVex.ConfigView.MC21.flowIQ3100ColdWiredMBus>(nameof(PeldaVex.ConfigView.MC21.flowIQ3100ColdWiredMBus));
            Container.RegisterType<IConfigViewMeter, PeldaVex.ConfigView.MC21.flowIQ3100HotWiredMBus>(nameof(PeldaVex.ConfigView.MC21.flowIQ3100HotWiredMBus));
            // Variants of one model differ only in their suffix, for example "flowIQ3100LinkIQ"
            // and "flowIQ3100Sigfox". Each suffix is a separate key mapped to its own class.
            Container.RegisterType<IConfigViewMeter, PeldaVex.ConfigView.MC21.flowIQ3100LinkIQ>(nameof(PeldaVex.ConfigView.MC21.flowIQ3100LinkIQ));
            Container.RegisterType<IConfigViewMeter, PeldaVex.ConfigView.MC21.flowIQ3100Sigfox>(nameof(PeldaVex.ConfigView.MC21.flowIQ3100Sigfox));
            Container.RegisterType<IConfigViewMeter, PeldaVex.ConfigView.MC21.flowIQ3101>(nameof(PeldaVex.ConfigView.MC21.flowIQ3101));
            Container.RegisterType<IConfigViewMeter, PeldaVex.ConfigView.MC21.flowIQ3101Encoded>(nameof(flowIQ3101Encoded));
            Container.RegisterType<IConfigViewMeter, PeldaVex.ConfigView.MC21.MC21Cold>(nameof(PeldaVex.ConfigView.MC21.MC21Cold));
            Container.RegisterType<IConfigViewMeter, PeldaVex.ConfigView.MC21.MC21ColdLinkIQ>(nameof(PeldaVex.ConfigView.MC21.MC21ColdLinkIQ));
            Container.RegisterType<IConfigViewMeter, PeldaVex.ConfigView.MC21.MC21ColdSigfox>(nameof(PeldaVex.ConfigView.MC21.MC21ColdSigfox));
            Container.RegisterType<IConfigViewMeter, PeldaVex.ConfigView.MC21.MC21Hot>(nameof(PeldaVex.ConfigView.MC21.MC21Hot));
            Container.RegisterType<IConfigViewMeter, PeldaVex.ConfigView.MC21.MC21HotLinkIQ>(nameof(PeldaVex.ConfigView.MC21.MC21HotLinkIQ));
            Container.RegisterType<IConfigViewMeter, PeldaVex.ConfigView.MC21.MC21HotSigfox>(nameof(PeldaVex.ConfigView.MC21.MC21HotSigfox));
            // Keys here are "MC302" and, on the next line, "MC302Zenvoria". A lookup uses the
            // exact string, so "MC302Zenvoria" never falls back to the MC302 view.
            Container.RegisterType<IConfigViewMeter, PeldaVex.ConfigView.MC302.MC302>(nameof(PeldaVex.ConfigView.MC302.MC302));
            Container.RegisterType<IConfigViewMeter, PeldaVex.ConfigView.MC302.MC302Zenvoria>(nameof(MC302Zenvoria));
            // MC303 is found through the using directive for its namespace. The namespace and the
            // class share the name, so nameof gives "MC303" for either.
            Container.RegisterType<IConfigViewMeter, PeldaVex.ConfigView.MC303.MC303>(nameof(MC303));
            Container.RegisterType<IConfigViewMeter, PeldaVex.ConfigView.MC402.MC402>(nameof(PeldaVex.ConfigView.MC402.MC402));
            Container.RegisterType<IConfigViewMeter, PeldaVex.ConfigView.MC403.MC403>(nameof(PeldaVex.ConfigView.MC403.MC403));
            Container.RegisterType<IConfigViewMeter, PeldaVex.ConfigView.MC601.MC601>(nameof(MC601));
            Container.RegisterType<IConfigViewMeter, PeldaVex.ConfigView.MC601.MC601Plus>(nameof(MC601Plus));
            Container.RegisterType<IConfigViewMeter, PeldaVex.ConfigView.MC602.MC602>(nameof(PeldaVex.ConfigView.MC602.MC602));
            // Classes in the MC602 namespace are keyed by their own names, so this one is found
            // under "MC62Cold" and not under any key containing MC602.
            Container.RegisterType<IConfigViewMeter, PeldaVex.ConfigView.MC602.MC62Cold>(nameof(PeldaVex.ConfigView.MC602.MC62Cold));
            Container.RegisterType<IConfigViewMeter, PeldaVex.ConfigView.MC602.MC62Hot>(nameof(PeldaVex.ConfigView.MC602.MC62Hot));
            Container.RegisterType<IConfigViewMeter, PeldaVex.ConfigView.MC602.MC6L2>(nameof(PeldaVex.ConfigView.MC602.MC6L2));
            Container.RegisterType<IConfigViewMeter, PeldaVex.ConfigView.MC602.MC6M2>(nameof(PeldaVex.ConfigView.MC602.MC6M2));
            Container.RegisterType<IConfigViewMeter, PeldaVex.ConfigView.MC602.SVM>(nameof(PeldaVex.ConfigView.MC602.SVM));
            // FlowIQGateway is declared in the MC603 namespace but is keyed "FlowIQGateway". Its
            // namespace plays no part in the lookup.
            Container.RegisterType<IConfigViewMeter, PeldaVex.ConfigView.MC603.FlowIQGateway>(nameof(PeldaVex.ConfigView.MC603.FlowIQGateway));
            Container.RegisterType<IConfigViewMeter, PeldaVex.ConfigView.MC603.MC603>(nameof(PeldaVex.ConfigView.MC603.MC603));
            Container.RegisterType<IConfigViewMeter, PeldaVex.ConfigView.MC603.MC603M>(nameof(PeldaVex.ConfigView.MC603.MC603M));
            Container.RegisterType<IConfigViewMeter, PeldaVex.ConfigView.MC801.MC801>(nameof(PeldaVex.ConfigView.MC801.MC801));
            Container.RegisterType<IConfigViewMeter, PeldaVex.ConfigView.MC803.MC803>(nameof(PeldaVex.ConfigView.MC803.MC803));
            Container.RegisterType<IConfigViewMeter, PeldaVex.ConfigView.MC803.MC803M>(nameof(PeldaVex.ConfigView.MC803.MC803M));
            Container.RegisterType<IConfigViewMeter, PeldaVex.ConfigView.PressureSensor.PressureSensor>(nameof(PressureSensor));
            // To add a meter, add a line like these with a class that implements IConfigViewMeter
            // and a key that no earlier line uses.
            Container.RegisterType<IConfigViewMeter, PeldaVex.ConfigView.READyGateway.READyGateway>(nameof(READyGateway));
        }
    }
}

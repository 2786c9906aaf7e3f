/*
 * Registers each log-view meter model with a Unity container as a named mapping from ILogViewMeter
 * to its concrete class, so a meter implementation can be resolved by its model string. All the
 * work happens in Initialize, which Unity runs when this extension is added to a container. Every
 * name string equals the simple name of the class it maps to, which is the same key that
 * RegisterWithTypeName derives from typeof(TTo).Name.
 */
using PeldaVex.LogView;
using PeldaVex.LogView.flowIQx2xx;
using PeldaVex.LogView.MidenoValve;
using PeldaVex.LogView.KWM;
using PeldaVex.LogView.MC21;
using PeldaVex.LogView.MC302;
using PeldaVex.LogView.MC303;
using PeldaVex.LogView.MC402;
using PeldaVex.LogView.MC403;
using PeldaVex.LogView.MC601;
using PeldaVex.LogView.MC602;
using PeldaVex.LogView.MC603;
using PeldaVex.LogView.MC801;
using PeldaVex.LogView.MC803;
using PeldaVex.LogView.PressureSensor;
using PeldaVex.LogView.READyGateway;
using Unity;
using Unity.Extension;

namespace PeldaVex.LogView.Mobile.Dependencies
{
    /// <summary>
    /// Adding this extension to a container, for example through AddNewExtension, is what makes the
    /// named meter registrations below available to that container.
    /// </summary>
    public class LogViewContainerExtension : UnityContainerExtension
    {
        /// <summary>
        /// Each call maps the same interface under a different name, so the registrations do not
        /// replace one another and their order does not matter. No lifetime manager is given, so
        /// Unity builds a new instance on every resolve. A second registration with an existing
        /// name would overwrite the earlier mapping.
        /// </summary>
        protected override void Initialize()
        {
            Container.RegisterType<ILogViewMeter, FlowIQ2250>("FlowIQ2250");
            Container.RegisterType<ILogViewMeter, FlowIQ3250>("FlowIQ3250");
            // The type must be qualified: inside PeldaVex.LogView.Mobile.Dependencies, the bare
            // name MidenoValve is looked up in the enclosing PeldaVex.LogView namespace first.
            // There it binds to the namespace PeldaVex.LogView.MidenoValve before the file's using
            // directives are consulted.
            Container.RegisterType<ILogViewMeter, MidenoValve.MidenoValve>("MidenoValve");
            Container.RegisterType<ILogViewMeter, KWM2170>("KWM2170");
            Container.RegisterType<ILogViewMeter, KWM2200>("KWM2200");
            Container.RegisterType<ILogViewMeter, KWM2210>("KWM2210");
            Container.RegisterType<ILogViewMeter, KWM2220>("KWM2220");
            Container.RegisterType<ILogViewMeter, KWM2230>("KWM2230");
            Container.RegisterType<ILogViewMeter, KWM3220>("KWM3220");
            Container.RegisterType<ILogViewMeter, KWM3230>("KWM3230");
            // Registration names are compared as exact strings, so these lowercase flowIQ keys are
            // distinct from the FlowIQ2250 and FlowIQ3250 keys above and must be resolved with
            // this casing.
            Container.RegisterType<ILogViewMeter, flowIQ2100>("flowIQ2100");
            Container.RegisterType<ILogViewMeter, flowIQ2100Encoded>("flowIQ2100Encoded");
            Container.RegisterType<ILogViewMeter, flowIQ2101Cold>("flowIQ2101Cold");
            Container.RegisterType<ILogViewMeter, flowIQ2101ColdWiredMBus>("flowIQ2101ColdWiredMBus");
            Container.RegisterType<ILogViewMeter, flowIQ2101Hot>("flowIQ2101Hot");
            Container.RegisterType<ILogViewMeter, flowIQ2101HotWiredMBus>("flowIQ2101HotWiredMBus");
            Container.RegisterType<ILogViewMeter, flowIQ2102Cold>("flowIQ2102Cold");
            Container.RegisterType<ILogViewMeter, flowIQ2102Hot>("flowIQ2102Hot");
            Container.RegisterType<ILogViewMeter, flowIQ2103Cold>("flowIQ2103Cold");
            Container.RegisterType<ILogViewMeter, flowIQ2103Hot>("flowIQ2103Hot");
            Container.RegisterType<ILogViewMeter, flowIQ3100>("flowIQ3100");
            Container.RegisterType<ILogViewMeter, flowIQ3100ColdWiredMBus>("flowIQ3100ColdWiredMBus");
            Container.RegisterType<ILogViewMeter, flowIQ3100HotWiredMBus>("flowIQ3100HotWiredMBus");
            Container.RegisterType<ILogViewMeter, flowIQ3100LinkIQ>("flowIQ3100LinkIQ");
            Container.RegisterType<ILogViewMeter, flowIQ3100Sigfox>("flowIQ3100Sigfox");
            Container.RegisterType<ILogViewMeter, flowIQ3101>("flowIQ3101");
            Container.RegisterType<ILogViewMeter, flowIQ3101Encoded>("flowIQ3101Encoded");
            Container.RegisterType<ILogViewMeter, MC21Cold>("MC21Cold");
            Container.RegisterType<ILogViewMeter, MC21ColdLinkIQ>("MC21ColdLinkIQ");
            Container.RegisterType<ILogViewMeter, MC21ColdSigfox>("MC21ColdSigfox");
            Container.RegisterType<ILogViewMeter, MC21Hot>("MC21Hot");
            Container.RegisterType<ILogViewMeter, MC21HotLinkIQ>("MC21HotLinkIQ");
            Container.RegisterType<ILogViewMeter, MC21HotSigfox>("MC21HotSigfox");
            // Qualified for the same reason as MidenoValve: the type name matches its namespace.
            Container.RegisterType<ILogViewMeter, MC302.MC302>("MC302");
            // Types whose names match no namespace, such as MC302Zenvoria, resolve through the
            // using directives without qualification.
            Container.RegisterType<ILogViewMeter, MC302Zenvoria>("MC302Zenvoria");
            Container.RegisterType<ILogViewMeter, MC303.MC303>("MC303");
            Container.RegisterType<ILogViewMeter, MC402.MC402>("MC402");
            Container.RegisterType<ILogViewMeter, MC403.MC403>("MC403");
            Container.RegisterType<ILogViewMeter, MC601.MC601>("MC601");
            Container.RegisterType<ILogViewMeter, MC601Plus>("MC601Plus");
            Container.RegisterType<ILogViewMeter, MC602.MC602>("MC602");
            Container.RegisterType<ILogViewMeter, MC62Cold>("MC62Cold");
            Container.RegisterType<ILogViewMeter, MC62Hot>("MC62Hot");
            Container.RegisterType<ILogViewMeter, MC6L2>("MC6L2");
            Container.RegisterType<ILogViewMeter, MC6M2>("MC6M2");
            Container.RegisterType<ILogViewMeter, SVM>("SVM");
            Container.RegisterType<ILogViewMeter, FlowIQGateway>("FlowIQGateway");
            Container.RegisterType<ILogViewMeter, MC603.MC603>("MC603");
            Container.RegisterType<ILogViewMeter, MC603M>("MC603M");
            Container.RegisterType<ILogViewMeter, MC801.MC801>("MC801");
            Container.RegisterType<ILogViewMeter, MC803.MC803>("MC803");
            Container.RegisterType<ILogViewMeter, MC803M>("MC803M");
            // These last two follow the same namespace-clash rule, so both stay qualified.
            Container.RegisterType<ILogViewMeter, PressureSensor.PressureSensor>("PressureSensor");
            Container.RegisterType<ILogViewMeter, READyGateway.READyGateway>("READyGateway");
        }
    }
}

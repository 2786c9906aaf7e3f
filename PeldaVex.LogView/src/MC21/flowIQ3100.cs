/*
 * Five flowIQ 3100 variants built on Mc31Standard. Each starts UpdateMediaAndAmbientTemp by
 * refreshing the stored type number, so every read of Loggers rereads it from the meter. The base
 * model and the LinkIQ variant ask the meter whether media temperature is enabled. They always
 * show ambient temperature and show media temperature only when it is enabled. The base model
 * checks only from firmware version 13 and shows the yearly tab from 20, while LinkIQ always
 * checks and always shows the yearly tab. The sigfox and both wired M-Bus variants show ambient
 * temperature only and never the yearly tab.
 */
using System.Collections.Generic;

namespace PeldaVex.LogView.MC21
{
    public class flowIQ3100 : Mc31Standard
    {
        public flowIQ3100(ClsMain loggerInteraction)
            : base(loggerInteraction, "flowIQ® 3100", "flowIQ3100", "flowIQ3100")
        {
            SupportedMeterTypes = new List<ushort> { 0x1203, 0x1204, 0x120B, 0x120C };
            Icon = "PeldaVex.Icons.Meters.flowIQ3100.png";
        }

        public override void UpdateMediaAndAmbientTemp()
        {
            // Runs first so that clsUtils.TypeNoMc31 matches the meter being shown.
            UpdateTypeNo();

            bool mediaTempEnable;

            // Version01 = 12 hides both temperatures without asking the meter. With 13 and media
            // temperature disabled, only the ambient registers stay.
            if (Version01 >= 13)
            {
                _loggerInteraction.ReadMediaTempEnable(0x3F, out mediaTempEnable);

                if (mediaTempEnable)
                {
                    ShowMediaTemp = true;
                    ShowAmbientTemp = true;
                }
                else
                {
                    ShowMediaTemp = false;
                    ShowAmbientTemp = true;
                }
            }
            else
            {
                ShowMediaTemp = false;
                ShowAmbientTemp = false;
            }

            ShowYearLog = Version01 >= 20;
        }
    }

    public class flowIQ3100LinkIQ : Mc31Standard
    {
        public flowIQ3100LinkIQ(ClsMain loggerInteraction)
            : base(loggerInteraction, "flowIQ® 3100 LinkIQ", "flowIQ3100", "flowIQ3100")
        {
            SupportedMeterTypes = new List<ushort> { 0x2903, 0x2904 };
            Icon = "PeldaVex.Icons.Meters.flowIQ3100.png";
        }

        public override void UpdateMediaAndAmbientTemp()
        {
            UpdateTypeNo();

            // No version check here, unlike flowIQ3100, so the enable flag is read on every
            // refresh.
            _loggerInteraction.ReadMediaTempEnable(0x3F, out bool mediaTempEnable);

            if (mediaTempEnable)
            {
                ShowMediaTemp = true;
                ShowAmbientTemp = true;
            }
            else
            {
                ShowMediaTemp = false;
                ShowAmbientTemp = true;
            }

            ShowYearLog = true;
        }
    }

    public class flowIQ3100Sigfox : Mc31Standard
    {
        public flowIQ3100Sigfox(ClsMain loggerInteraction)
            : base(loggerInteraction, "flowIQ® 3100 sigfox", "flowIQ3100", "flowIQ3100")
        {
            SupportedMeterTypes = new List<ushort> { 0x2403, 0x2404 };
            Icon = "PeldaVex.Icons.Meters.flowIQ3100.png";
        }

        /// <summary>
        /// Media temperature is hidden without asking the meter.
        /// </summary>
        public override void UpdateMediaAndAmbientTemp()
        {
            UpdateTypeNo();
            ShowMediaTemp = false;
            ShowAmbientTemp = true;
            ShowYearLog = false;
        }
    }




    public class flowIQ3100ColdWiredMBus : Mc31Standard
    {
        public flowIQ3100ColdWiredMBus(ClsMain loggerInteraction)
            : base(loggerInteraction, "flowIQ® 3100 Wired M-Bus", "flowIQ3100", "flowIQ3100")
        {
            SupportedMeterTypes = new List<ushort> { 0x2203 };
            Icon = "PeldaVex.Icons.Meters.flowIQ3100-cold-WiredMBus.png";
        }

        public override void UpdateMediaAndAmbientTemp()
        {
            UpdateTypeNo();
            ShowMediaTemp = false;
            ShowAmbientTemp = true;
            ShowYearLog = false;
        }
    }

    public class flowIQ3100HotWiredMBus : Mc31Standard
    {
        public flowIQ3100HotWiredMBus(ClsMain loggerInteraction)
            : base(loggerInteraction, "flowIQ® 3100 Wired M-Bus", "flowIQ3100", "flowIQ3100")
        {
            SupportedMeterTypes = new List<ushort> { 0x2204 };
            Icon = "PeldaVex.Icons.Meters.flowIQ3100-hot-WiredMBus.png";
        }

        public override void UpdateMediaAndAmbientTemp()
        {
            UpdateTypeNo();
            ShowMediaTemp = false;
            ShowAmbientTemp = true;
            ShowYearLog = false;
        }
    }
}

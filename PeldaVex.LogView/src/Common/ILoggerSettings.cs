/*
 * Declares the settings a logger supplies: its list of registers and whether a serial number is
 * used.
 */
using System;
using System.Collections.Generic;

namespace PeldaVex.LogView.Common
{
    public interface ILoggerSettings
    {
        List<ClsRegister> RegisterList();
        Boolean UseSerialNo();
    }
}

using System.Collections.Generic;

namespace BravoDor
{
    /// <summary>
    /// Contains all data which was saved in the .garlenor file
    /// </summary>
    public class GarlenorFileContent
    {
        /// <summary>
        /// Gets or sets the garlenor file version.
        /// </summary>
        /// <value>
        /// The garlenor file version.
        /// </value>
        public int GarlenorFileVersion { get; set; }
        /// <summary>
        /// Gets or sets the meters.
        /// </summary>
        /// <value>
        /// The meters.
        /// </value>
        public List<GarlenorMeter> Meters { get; set; }
        /// <summary>
        /// Gets or sets the devices.
        /// </summary>
        /// <value>
        /// The devices.
        /// </value>
        public List<GarlenorDevice> Devices { get; set; }
        /// <summary>
        /// Gets or sets the Flow sensors.
        /// </summary>
        /// <value>
        /// The flow sensors.
        /// </value>
        public List<GarlenorFlowSensor> Sensors { get; set; }

        /// <summary>
        /// Initializes a new instance of the <see cref="GarlenorFileContent"/> class.
        /// </summary>
        public GarlenorFileContent()
        {
            // All lists start empty, so entries from several .garlenor files can be appended with
            // AddRange. The failure path of the bool overload also returns empty lists, never
            // null. GarlenorFileVersion ends up holding the version of the last file read.
            Meters = new List<GarlenorMeter>();
            Devices = new List<GarlenorDevice>();
            Sensors = new List<GarlenorFlowSensor>();
        }

    }
}

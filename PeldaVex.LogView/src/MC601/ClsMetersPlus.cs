/*
 * Adapts the tab list from ClsMeters by adding register ids to the tabs at positions 2, 3 and 4
 * and clearing the date format of position 4.
 */
using System.Collections.Generic;
using PeldaVex.LogView.Common;

namespace PeldaVex.LogView.MC601
{
    public class ClsMetersPlus
    {
        public static List<ITaskTab> GetTabList()
        {
            List<ITaskTab> fTabList = ClsMeters.GetTabList();
            // Each Count check guards its own index, so a list of four tabs only gets 1004 added
            // at positions 2 and 3.
            if (fTabList.Count >= 3)
            {
                fTabList[2].StandardRegisterIds.Add(1004);
            }
            if (fTabList.Count >= 4)
            {
                fTabList[3].StandardRegisterIds.Add(1004);
            }
            if (fTabList.Count >= 5)
            {
                fTabList[4].StandardRegisterIds.Add(60);
            }
            if (fTabList.Count >= 5)
            {
                fTabList[4].DateStringFormat = "";
            }

            return fTabList;
        }
    }
}

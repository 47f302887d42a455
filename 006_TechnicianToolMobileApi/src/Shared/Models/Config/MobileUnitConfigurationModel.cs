/*
 * Holds engine hours and odometer readings as UnitModel values alongside the configuration lines;
 * all three stay null until set.
 */
using System.Collections.Generic;
using TechnicianTool.Mobile.Api.Shared.Models.Common;

namespace TechnicianTool.Mobile.Api.Shared.Models.Config
{
    public class MobileUnitConfigurationModel
    {
        public MobileUnitConfigurationModel()
        {
        }

        public UnitModel EngineHours { get; set; }

        public UnitModel Odometer { get; set; }

        public List<ConfigGroupLineDetailModel> GroupCollection { get; set; }
    }
}

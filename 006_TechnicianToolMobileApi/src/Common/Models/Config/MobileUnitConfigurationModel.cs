/*
 * Configuration view of a unit: engine hours and odometer as UnitModel readings, plus its
 * configuration group lines.
 */
namespace TechnicianTool.Mobile.Api.Common.Models.Config
{
    using System.Collections.Generic;
    using TechnicianTool.Mobile.Api.Common.Models.Common;

    public class MobileUnitConfigurationModel
    {
        public UnitModel EngineHours { get; set; }

        public UnitModel Odometer { get; set; }

        public List<ConfigGroupLineDetailModel> GroupCollection { get; set; }
    }
}

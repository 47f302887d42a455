/*
 * Declares the AutoMapper conversions between the Salesforce client and mobile API models and the
 * technician app's view models, for work orders, inspection notes, install items, inventory,
 * diagnostics, organisations, sites and assets. Most maps only rename members whose names differ,
 * and AutoMapper fills the rest by matching names. Several maps build the destination through the
 * mapper's configured service constructor rather than a plain constructor. String and number
 * conversions are also registered at the type level, so any member mapped between those types uses
 * them.
 */
using System;
using AutoMapper;
using TalsaTix.SalesForce.Api.Client.Core.Models;
using TalsaTix.SalesForce.Api.Client.Core.Utils;
using MobileUnitConfig.Entities;
using TechnicianTool.Core.ViewModels;
using TechnicianTool.Mobile.Api.Shared.Models.Common;
using TechnicianTool.Mobile.Api.Shared.Models.Config;
using TechnicianTool.Mobile.Api.Shared.Models.Fleet;

namespace TechnicianTool.Core
{
    /// <summary>
    /// The profile has no effect until it is added to the mapper configuration.
    /// </summary>
    public class MapperProfile : Profile
    {
        /// <summary>
        /// Each map is declared once here, and the mapper applies them when it is built.
        /// </summary>
        public MapperProfile()
        {
            // Only renamed members are listed, and the remaining OrderViewModel members are filled
            // by name matching.
            CreateMap<ModelWorkOrderBasic, OrderViewModel>()
                .ForMember(dest => dest.OrderNumber, opt => opt.MapFrom(src => src.WorkOrderNo))
                .ForMember(dest => dest.IsMyOrder, opt => opt.MapFrom(src => src.IsMyWorkOrder))
                .ForMember(dest => dest.WorkOrderEnumsStatus, opt => opt.MapFrom(src => src.StatusEnum));

            // Fitment time, status and status enum share names on both sides and would match
            // anyway, so only WorkOrderNumber to WorkOrderNo is a real rename.
            CreateMap<ModelWorkOrder, ModelWorkOrderBasic>()
                .ForMember(dest => dest.FitmentDateTime, opt => opt.MapFrom(src => src.FitmentDateTime))
                .ForMember(dest => dest.WorkOrderNo, opt => opt.MapFrom(src => src.WorkOrderNumber))
                .ForMember(dest => dest.Status, opt => opt.MapFrom(src => src.Status))
                .ForMember(dest => dest.StatusEnum, opt => opt.MapFrom(src => src.StatusEnum));

            // Maps the full work order straight to the view model, so callers need not pass
            // through ModelWorkOrderBasic first. CurrencyIsoCode and PriceBook2Id are renamed
            // here.
            CreateMap<ModelWorkOrder, OrderViewModel>()
                .ForMember(dest => dest.FitmentDateTime, opt => opt.MapFrom(src => src.FitmentDateTime))
                .ForMember(dest => dest.OrderNumber, opt => opt.MapFrom(src => src.WorkOrderNumber))
                .ForMember(dest => dest.Status, opt => opt.MapFrom(src => src.Status))
                .ForMember(dest => dest.AccountId, opt => opt.MapFrom(src => src.AccountId))
                .ForMember(dest => dest.FitmentCenterId, opt => opt.MapFrom(src => src.FitmentCenterId))
                .ForMember(dest => dest.CurrentIsoCode, opt => opt.MapFrom(src => src.CurrencyIsoCode))
                .ForMember(dest => dest.PriceBookId, opt => opt.MapFrom(src => src.PriceBook2Id))
                .ForMember(dest => dest.WorkOrderEnumsStatus, opt => opt.MapFrom(src => src.StatusEnum));

            // Has no explicit members, so only same-named properties are copied.
            CreateMap<AssetModel, MyWorkOrderViewModel>();

            // The two note maps rename Description and Detail in opposite directions, so a note
            // keeps its text when sent to the view and back.
            CreateMap<ModelInspectionSectionNote, InspectionNoteViewModel>().ForMember(dest => dest.Detail, opt => opt.MapFrom(src => src.Description));
            CreateMap<InspectionNoteViewModel, ModelInspectionSectionNote>().ForMember(dest => dest.Description, opt => opt.MapFrom(src => src.Detail));

            // ConstructUsingServiceLocator lets the destination view model be created by the
            // configured service constructor, so it can receive constructor dependencies.
            CreateMap<InstallSummaryModel, AssetInstallSummaryViewModel>().ConstructUsingServiceLocator();
            // Unlike the wire-line map below, null voltage or wire path values pass through
            // unchanged.
            CreateMap<ConfigPeripherialStatusModel, InstallItemViewModel>()
                .ForMember(dest => dest.VoltageValue, opt => opt.MapFrom(src => src.Voltage))
                .ForMember(dest => dest.WireDrawable, opt => opt.MapFrom(src => src.WirePath));

            CreateMap<ModelInventoryItem, InventoryItemViewModel>()
                .ForMember(dest => dest.ItemLabel, opt => opt.MapFrom(src => src.Name))
                .ForMember(dest => dest.ItemValue, opt => opt.MapFrom(src => Convert.ToString(src.Quantity)))
                .ForMember(dest => dest.DeviceId, opt => opt.MapFrom(src => src.DeviceId))
                .ForMember(dest => dest.Id, opt => opt.MapFrom(src => src.Id))
                .ConstructUsingServiceLocator();

            // The reverse map assigns the string ItemValue to Quantity. When their types differ,
            // the type converters registered below do the conversion.
            CreateMap<InventoryItemViewModel, ModelInventoryItem>()
                .ForMember(dest => dest.Name, opt => opt.MapFrom(src => src.ItemLabel))
                .ForMember(dest => dest.Quantity, opt => opt.MapFrom(src => src.ItemValue))
                .ForMember(dest => dest.Id, opt => opt.MapFrom(src => src.Id))
                .ForMember(dest => dest.DeviceId, opt => opt.MapFrom(src => src.DeviceId));

            // Both inventory sources feed the same InventoryUnitViewModel. Only the mobile-device
            // map below also sets PricingType explicitly.
            CreateMap<ModelInventoryPeripheral, InventoryUnitViewModel>()
                .ForMember(dest => dest.Serial, opt => opt.MapFrom(src => src.SerialNumber))
                .ForMember(dest => dest.UnitType, opt => opt.MapFrom(src => src.Name))
                .ForMember(dest => dest.Id, opt => opt.MapFrom(src => src.Id))
                .ForMember(dest => dest.IMEI, opt => opt.MapFrom(src => src.ImeiNumber))
                .ForMember(dest => dest.DeviceId, opt => opt.MapFrom(src => src.DeviceId))
                .ForMember(dest => dest.ProductId, opt => opt.MapFrom(src => src.ProductId))
                .ForMember(dest => dest.AssetId, opt => opt.MapFrom(src => src.AssetId))
                .ForMember(dest => dest.ProductName, opt => opt.MapFrom(src => src.ProductName))
                .ConstructUsingServiceLocator();

            CreateMap<ModelInventoryMobileDevice, InventoryUnitViewModel>()
                .ForMember(dest => dest.Serial, opt => opt.MapFrom(src => src.SerialNumber))
                .ForMember(dest => dest.UnitType, opt => opt.MapFrom(src => src.Name))
                .ForMember(dest => dest.Id, opt => opt.MapFrom(src => src.Id))
                .ForMember(dest => dest.IMEI, opt => opt.MapFrom(src => src.ImeiNumber))
                .ForMember(dest => dest.DeviceId, opt => opt.MapFrom(src => src.DeviceId))
                .ForMember(dest => dest.ProductId, opt => opt.MapFrom(src => src.ProductId))
                .ForMember(dest => dest.AssetId, opt => opt.MapFrom(src => src.AssetId))
                .ForMember(dest => dest.ProductName, opt => opt.MapFrom(src => src.ProductName))
                .ForMember(dest => dest.PricingType, opt => opt.MapFrom(src => src.PricingType))
                .ConstructUsingServiceLocator();

            // The serial number is renamed to Serial, and the Id is carried over.
            CreateMap<ModelInventoryAsset, SerialNumberViewModel>()
                .ForMember(dest => dest.Serial, opt => opt.MapFrom(src => src.SerialNumber))
                .ForMember(dest => dest.Id, opt => opt.MapFrom(src => src.Id));

            CreateMap<DiagnosticsViewModel, DiagnosticConfigDetailViewModel>();

            // A null or empty wire name or icon path becomes "", so the install item never shows
            // null text.
            CreateMap<ConfigGroupLineDetailModel, InstallItemViewModel>()
                .ForMember(dest => dest.Line, opt => opt.MapFrom(src => string.IsNullOrEmpty(src.WireName) ? "" : src.WireName))
                .ForMember(dest => dest.WireDrawable, opt => opt.MapFrom(src => string.IsNullOrEmpty(src.WireIconPath) ? "" : src.WireIconPath))
                .ForMember(dest => dest.VoltageValue, opt => opt.MapFrom(src => new UnitModel { Value = src.VoltageValue }));

            // Each time field takes the DateTimeString of a nested date object. With
            // expression-based MapFrom, a null date object yields the destination default instead
            // of throwing.
            CreateMap<AssetDiagnosticDataModel, DiagnosticsViewModel>()
                .ForMember(dest => dest.RpmCalibrationTime, opt => opt.MapFrom(src => src.RpmCalibrationDate.DateTimeString))
                .ForMember(dest => dest.SpeedCalibrationTime, opt => opt.MapFrom(src => src.SpeedCalibrationDate.DateTimeString))
                .ForMember(dest => dest.LastConfigUpdateTime, opt => opt.MapFrom(src => src.LastConfigUpdateDate.DateTimeString))
                .ForMember(dest => dest.RawUnitTime, opt => opt.MapFrom(src => src.UnitDateTime.DateTimeString))
                .ForMember(dest => dest.MobileDeviceDriverUpdateTime, opt => opt.MapFrom(src => src.MobileDeviceDriverUpdateDate.DateTimeString))
                .ForMember(dest => dest.CanPicDriverUpdateTime, opt => opt.MapFrom(src => src.CanPicDriverUpdateDate.DateTimeString))
                .ForMember(dest => dest.AssetSiteTime, opt => opt.MapFrom(src => src.AdjustedUnitDateTime.DateTimeString))
                .ForMember(dest => dest.LastTripTime, opt => opt.MapFrom(src => src.LastTripDate.DateTimeString));

            CreateMap<OrganisationModel, OrganisationViewModel>().ForMember(dest => dest.OrgId, opt => opt.MapFrom(src => src.Id));
            CreateMap<OrganisationViewModel, OrganisationModel>().ForMember(dest => dest.Id, opt => opt.MapFrom(src => src.OrgId));
            // An empty or null Id gives 0. "42" gives 42. Non-numeric text makes long.Parse throw,
            // and the mapping fails.
            CreateMap<SiteModel, SiteViewModel>()
                .ForMember(dest => dest.SiteId, opt => opt.MapFrom(src => string.IsNullOrEmpty(src.Id) ? 0L : long.Parse(src.Id)))
                .ForMember(dest => dest.OrgId, opt => opt.MapFrom(src => string.IsNullOrEmpty(src.OrgId) ? 0L : long.Parse(src.OrgId)))
                .ConstructUsingServiceLocator();
            // In the reverse direction 0 becomes "0", so a site whose Id started empty comes back
            // with Id "0", not "".
            CreateMap<SiteViewModel, SiteModel>()
                .ForMember(dest => dest.Id, opt => opt.MapFrom(src => Convert.ToString(src.SiteId)))
                .ForMember(dest => dest.OrgId, opt => opt.MapFrom(src => Convert.ToString(src.OrgId)));
            // The asset view model is built through the service constructor, and its AssetId takes
            // the model's Id.
            CreateMap<AssetModel, AssetViewModel>().ForMember(dest => dest.AssetId, opt => opt.MapFrom(src => src.Id)).ConstructUsingServiceLocator();
            CreateMap<AssetViewModel, AssetModel>().ForMember(dest => dest.Id, opt => opt.MapFrom(src => src.AssetId));

            // These type-level converters apply whenever a mapped member goes between string and
            // long or between string and int, including members matched only by name.
            CreateMap<string, long>().ConvertUsing<LongTypeConverter>();
            CreateMap<long, string>().ConvertUsing<StringLongTypeConverter>();
            CreateMap<string, int>().ConvertUsing<IntTypeConverter>();
            CreateMap<int, string>().ConvertUsing<StringIntTypeConverter>();

            // The Models prefix resolves to TechnicianTool.Core.Models. Results are mapped into
            // the core type, and calibration data is mapped from the core type back to the
            // imported one.
            CreateMap<CalibrationResult, Models.CalibrationResult>();
            CreateMap<Models.CalibrationData, CalibrationData>();

            // Same-type maps let one instance's members be mapped onto a new or existing instance
            // of the same type.
            CreateMap<OrganisationModel, OrganisationModel>();
            CreateMap<SiteModel, SiteModel>();
            CreateMap<AssetModel, AssetModel>();
            CreateMap<AssetModel, AssetModel>();
        }
    }
}

/*
 * Connects the app's view models to the mobile API client and keeps the session state that later
 * calls read. Most public methods read Connected first, then call the client, map the result with
 * AutoMapper, and turn failures into null, false or an empty value, often with an alert or toast.
 * The shared state is the current work order, the environment, the selected organisation, site and
 * asset (the organisation and site are mirrored in the cache manager), the organisation and site
 * lists, and one pre-inspection and one post-inspection. InspectionType decides which of the two
 * inspections each inspection method reads or writes. The inspection flow runs
 * GetInspectionSections first, which creates the inspection and loads its sections and signature,
 * and the notes, image and save calls then work on that object. The asset menu calls at the end go
 * through FetchForMenu and take their asset from a resolved IAssetDetailsViewModel.
 */
namespace TechnicianTool.Core
{
    using System;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.Linq;
    using System.Threading.Tasks;
    using AutoMapper;
    using Cache;
    using Common;
    using TalsaTix.SalesForce.Api.Client.Core.Models;
    using TalsaTix.SalesForce.Api.Client.Core.Utils;
    using static TalsaTix.SalesForce.Api.Client.Core.Utils.SalesForceEnums;
    using Mobile.Api.Client;
    using Mobile.Api.Shared.Common.Enums;
    using Mobile.Api.Shared.Exceptions;
    using Mobile.Api.Shared.Models.Common;
    using Mobile.Api.Shared.Models.Config;
    using Mobile.Api.Shared.Models.Fleet;
    using MvvmCross.Plugins.Messenger;
    using Plugin.Connectivity;
    using TechnitionTool.Mobile.Api.Shared.Models.Common;
    using ViewModels;
    using ViewModels.Events;
    using MvvmCross.Platform;

    /// <summary>
    /// Holds state between calls, so the order of calls matters: an environment, organisation or
    /// site must be chosen, or CurrentWorkOrder set, before the calls that read them. Failures are
    /// reported to the user here and are not rethrown, so callers only see a null, false or empty
    /// result.
    /// </summary>
    public class DataService : IDataService
    {
        #region Fields

        /// <summary>
        /// Makes every remote request in this class; its UserProfile is also read for the logged-in
        /// user type and the permission map.
        /// </summary>
        private readonly ITechnicianToolMobileApiClient _apiDataService;

        /// <summary>
        /// Supplies ServerName for the organisation, site and asset requests and the UserType
        /// string that LoadPriratorPermissions checks.
        /// </summary>
        private readonly IUserSettings _userSettings;

        /// <summary>
        /// Cache keys used here: "OrganisationList" and "SiteList" expire after a day, while
        /// "SelectedOrganisation" and "SelectedSite" never expire and are removed only by
        /// Invalidate.
        /// </summary>
        private readonly ICacheManager _cacheManager;

        /// <summary>
        /// Maps API models to view models and back; it is also called with the same source and
        /// target type for organisation, site and asset lists.
        /// </summary>
        private readonly IMapper _mapper;

        /// <summary>
        /// The pre-inspection, built by CreateInspection, filled by the fetch methods and dropped
        /// by Clear; it is the one used whenever InspectionType is not PostInspection.
        /// </summary>
        private ModelWorkOrderInspection _preInspection;

        /// <summary>
        /// The post-inspection, used only while InspectionType is PostInspection; it follows the
        /// same life cycle as the pre-inspection.
        /// </summary>
        private ModelWorkOrderInspection _postInspection;

        /// <summary>
        /// Built on demand by the WorkOrderCompletionStatus getter and replaced whenever
        /// CurrentWorkOrder.Id differs from the id it was built for.
        /// </summary>
        private ModelWorkOrderCompletionStatus _workOrderCompletionStatus;

        /// <summary>
        /// Set only by UpdateCurrentEnvironment; used as the environment whenever CurrentWorkOrder
        /// is null.
        /// </summary>
        private string _currentEnvironment;

        /// <summary>
        /// In-memory copy of the chosen organisation; GetSelectedOrganisation loads it from the
        /// cache when it is null, and ClearSelections resets it.
        /// </summary>
        private OrganisationModel _selectedOrganisation;

        /// <summary>
        /// Session copy of the organisation list; GetOrganisationsFromCache reloads it only when it
        /// is null or empty, and ClearCache sets it back to null.
        /// </summary>
        public List<OrganisationModel> OrgsListCache;

        /// <summary>
        /// Session copy of the site list; it is filled by GetSitesFromCache or, as a side effect,
        /// by GetOrgsFromApi, which reads sites from the same response.
        /// </summary>
        public List<SiteModel> SiteListCache;

        /// <summary>
        /// In-memory copy of the chosen site; loading it from the cache in GetSelectedSite also
        /// loads permissions for it.
        /// </summary>
        private SiteModel _selectedSite;

        /// <summary>
        /// Set only by UpdateSelectedAsset and held only in memory; choosing a new site or
        /// organisation sets it to null.
        /// </summary>
        private AssetModel _selectedAsset;

        // The developer build's switch (SalesForce sign-in offered): the setting TECHNICIANTOOL_DEBUG_MODE=1, off by default.
        private bool _isDebugMode = System.Environment.GetEnvironmentVariable("TECHNICIANTOOL_DEBUG_MODE") == "1";

        public bool IsCheckedIn { get; set; }

        public MvxSubscriptionToken InventorySubscriptionToken { get; set; }

        public long assetId = 3764180312586269058L;

        #endregion Fields

        /// <summary>
        /// Only stores the four dependencies; no state is loaded and no request is made until a
        /// method is called.
        /// </summary>
        public DataService(
            ITechnicianToolMobileApiClient apiDataService,
            IUserSettings userSettings,
            ICacheManager cacheManager,
            IMapper mapper)
        {
            _apiDataService = apiDataService;
            _userSettings = userSettings;
            _cacheManager = cacheManager;
            _mapper = mapper;
        }

        /// <summary>
        /// Success means only that the client call finished without throwing, because the value it
        /// returns is not inspected. There is no connectivity check, so any failure from the client
        /// ends in the catch.
        /// </summary>
        public async Task<bool> CheckIn()
        {
            try
            {
                var result = await _apiDataService.CheckIn();
                return true;
            }
            catch (Exception ex)
            {
                ErrorHandler.HandleError(ex);
                return false;
            }
        }

        /// <summary>
        /// Works like CheckIn: true when the client call returns, false after the error is passed
        /// to ErrorHandler.
        /// </summary>
        public async Task<bool> CheckOut()
        {
            try
            {
                var result = await _apiDataService.CheckOut();
                return true;
            }
            catch (Exception ex)
            {
                ErrorHandler.HandleError(ex);
                return false;
            }
        }

        /// <summary>
        /// isMyOrder picks between the technician's own orders and the available ones. Null is
        /// returned when offline, on an unauthorised response (permissions alert) or on any other
        /// error (toast and ErrorHandler), so null always means the fetch did not complete, never
        /// that there were no orders.
        /// </summary>
        public async Task<List<OrderViewModel>> FetchOrders(bool isMyOrder)
        {
            if (!Connected)
            {
                return null;
            }
            try
            {
                List<ModelWorkOrderBasic> orders = null;
                if (isMyOrder)
                {
                    orders = await _apiDataService.GetMyWorkOrders();
                }
                else
                {
                    orders = await _apiDataService.GetAvailableWorkOrders();
                }

                // ForceFetch is cleared only on this success path, so after a failed fetch it
                // keeps its value and the next call still sees a refetch requested.
                ForceFetch = false;

                return _mapper.Map<IList<ModelWorkOrderBasic>, List<OrderViewModel>>(orders);
            }
            catch (UnauthorisedException)
            {
                Mvx.Resolve<IUserInteraction>().Alert(LanguageResolver.Privileges, null, LanguageResolver.Permissions, LanguageResolver.Ok);
                return null;
            }
            catch (Exception ex)
            {
                Mvx.Resolve<IUserInteraction>().ToastErrorAlert(LanguageResolver.OrdersNotFetched, ToastGravity.Top);
                ErrorHandler.HandleError(ex);
                return null;
            }
        }

        /// <summary>
        /// Reports by toast only: there is no return value, and an offline call returns before the
        /// try with no toast beyond the one Connected shows.
        /// </summary>
        public async Task AcceptWorkOrder(string orderId)
        {
            bool success = false;
            if (!Connected)
            {
                return;
            }
            try
            {
                success = await _apiDataService.AcceptWorkOrder(orderId);
            }
            catch (Exception ex)
            {
                ErrorHandler.HandleError(ex);
            }
            finally
            {
                // Runs in finally so that both a false result and an exception, which leaves
                // success false, end with the not-accepted toast.
                if (success)
                {
                    Mvx.Resolve<IUserInteraction>().ToastAlert(LanguageResolver.OrderAccepted, ToastGravity.Bottom);
                }
                else
                {
                    Mvx.Resolve<IUserInteraction>().ToastErrorAlert(LanguageResolver.OrderNotAccepted, ToastGravity.Top);
                }
            }
        }

        /// <summary>
        /// The ids come as a non-generic sequence and each element is cast to string by the
        /// foreach, so every element must be a string. Requests are sent one at a time in sequence
        /// order, and a failure for one id does not stop the rest.
        /// </summary>
        public async Task DeAcceptWorkOrder(System.Collections.IEnumerable orderIds)
        {
            if (!Connected)
            {
                return;
            }

            var allsucceeded = true;
            foreach (string orderId in orderIds)
            {
                bool success = false;
                try
                {
                    success = await _apiDataService.DeAcceptWorkOrder(orderId);
                }
                catch (Exception ex)
                {
                    ErrorHandler.HandleError(ex);
                }
                finally
                {
                    if (success)
                    {
                        Mvx.Resolve<IUserInteraction>().ToastAlert(LanguageResolver.OrderDeAccepted, ToastGravity.Bottom);
                    }
                    else
                    {
                        // Once any id fails the flag stays false, so the closing toast is skipped;
                        // for example, ids A and B where only B fails give one success toast for A
                        // and one error toast naming B.
                        allsucceeded = false;

                        Mvx.Resolve<IUserInteraction>().ToastErrorAlert(string.Format(LanguageResolver.OrderNotDeAccepted, orderId), ToastGravity.Top);
                    }
                }
            }

            // An empty sequence leaves the flag true, so it still ends with the de-accepted toast.
            if (allsucceeded)
            {
                Mvx.Resolve<IUserInteraction>().ToastAlert(LanguageResolver.OrderDeAccepted, ToastGravity.Bottom);
            }
        }

        /// <summary>
        /// Returns the client's own result; false on offline or on an exception, the latter also
        /// with a toast.
        /// </summary>
        public async Task<bool> DeleteInspectionSectionNote(string noteId)
        {
            if (!Connected)
            {
                return false;
            }
            try
            {
                return await _apiDataService.DeleteInspectionSectionNote(noteId);
            }
            catch (Exception ex)
            {
                ErrorHandler.HandleError(ex);
                Mvx.Resolve<IUserInteraction>().ToastErrorAlert(LanguageResolver.NotDeleteUnsuccessful);
                return false;
            }
        }

        /// <summary>
        /// Writes the diagnostic data into the given view model through the mapper rather than
        /// returning it. If a step throws before the map, vm keeps its previous values and only a
        /// toast or the permissions alert is shown.
        /// </summary>
        public async Task FetchDiagnosticData(DiagnosticsViewModel vm)
        {
            if (!Connected)
            {
                return;
            }

            try
            {
                // Without a work order, the environment, organisation and asset come from
                // UpdateCurrentEnvironment, the selected organisation and UpdateSelectedAsset; if
                // any of these is missing, the null access falls into the general catch and the
                // toast is shown.
                string environment = CurrentWorkOrder == null ? _currentEnvironment : CurrentWorkOrder.EnvironmentKey;
                long orgId = CurrentWorkOrder == null ? (await GetSelectedOrganisation()).Id : CurrentWorkOrder.OrganisationId;
                var assetId = CurrentWorkOrder == null ? _selectedAsset.Id : CurrentWorkOrder.AssetId;
                var diagnosticData = await _apiDataService.GetAssetDiagnosticInfo(environment, orgId, assetId);
                _mapper.Map(diagnosticData, vm);
            }
            catch (UnauthorisedException)
            {
                Mvx.Resolve<IUserInteraction>().Alert(LanguageResolver.Privileges, null, LanguageResolver.Permissions, LanguageResolver.Ok);
            }
            catch (Exception)
            {
                Mvx.Resolve<IUserInteraction>().ToastErrorAlert(LanguageResolver.DiagnosticDataNotFetched, ToastGravity.Top);
            }
        }

        /// <summary>
        /// Shows nothing to the user on failure, only ErrorHandler; UpdateWorkOrderStatus relies on
        /// the null result to keep the work order it already holds.
        /// </summary>
        public async Task<ModelWorkOrder> GetWorkOrderDetails(string workOrderId)
        {
            if (!Connected)
            {
                return null;
            }
            try
            {
                return await _apiDataService.GetWorkOrderDetails(workOrderId);
            }
            catch (Exception ex)
            {
                ErrorHandler.HandleError(ex);
                return null;
            }
        }

        /// <summary>
        /// The parameterless overload in the asset menu region calls this with the menu asset's
        /// environment, organisation and asset.
        /// </summary>
        public async Task<InstallSummaryModel> GetInstallSummary(string environment, long orgId, long assetId)
        {
            if (!Connected)
            {
                return null;
            }
            try
            {
                return await _apiDataService.GetInstallSummary(environment, orgId, assetId);
            }
            catch (UnauthorisedException)
            {
                Mvx.Resolve<IUserInteraction>().Alert(LanguageResolver.Privileges, null, LanguageResolver.Permissions, LanguageResolver.Ok);
                return null;
            }
            catch (Exception ex)
            {
                Mvx.Resolve<IUserInteraction>().ToastErrorAlert(LanguageResolver.InstallSummaryNotFetched, ToastGravity.Top);
                ErrorHandler.HandleError(ex);
                return null;
            }
        }

        /// <summary>
        /// Clears FmVehicleId before anything else, so an offline or failed call never leaves the
        /// previous asset's id behind.
        /// </summary>
        public async Task<AssetModel> GetAssetSummary(string environment, long assetId)
        {
            FmVehicleId = "";
            if (!Connected)
            {
                return null;
            }
            try
            {
                var summary = await _apiDataService.GetAssetSummary(environment, assetId, 1000, 1000);
                // A missing value becomes an empty string and a present one its decimal text; for
                // example, 42 becomes "42".
                FmVehicleId = !summary.FmVehicleId.HasValue ? "" : summary.FmVehicleId.Value.ToString();
                return summary;
            }
            catch (UnauthorisedException)
            {
                Mvx.Resolve<IUserInteraction>().Alert(LanguageResolver.Privileges, null, LanguageResolver.Permissions, LanguageResolver.Ok);
                return null;
            }
            catch (Exception ex)
            {
                ErrorHandler.HandleError(ex);
                return null;
            }
        }

        /// <summary>
        /// Makes no request: it only looks up permissionId among the keys of the permission map the
        /// client currently holds. It still requires connectivity and returns false when offline.
        /// </summary>
        public async Task<bool> IsAuthorised(long permissionId)
        {
            if (!Connected)
            {
                return false;
            }
            try
            {
                return _apiDataService.UserProfile.Permissions.ContainsKey(permissionId);
            }
            catch (Exception ex)
            {
                ErrorHandler.HandleError(ex);
                return false;
            }
        }

        /// <summary>
        /// The organisation comes from the work order when there is one, otherwise from the
        /// selected organisation, which may have to be loaded from the cache.
        /// </summary>
        public async Task<MobileUnitConfigurationModel> GetMobileUnitConfiguration()
        {
            if (!Connected)
            {
                return null;
            }
            try
            {
                // The environment follows the same work-order-first rule as FetchDiagnosticData.
                string environment = CurrentWorkOrder == null ? CurrentEnvironment : CurrentWorkOrder.EnvironmentKey;
                // The asset is chosen by user type, but the environment and organisation are
                // chosen by whether a work order exists. A Prirator user therefore needs a
                // selected asset, and any other user needs CurrentWorkOrder set.
                var assetId = _apiDataService.UserProfile.LoggedInUser == UserType.Prirator ? SelectedAsset.Id : CurrentWorkOrder.AssetId;
                long orgId = CurrentWorkOrder == null ?
                (await GetSelectedOrganisation()).Id
                : CurrentWorkOrder.OrganisationId;
                return await _apiDataService.GetMobileUnitConfiguration(environment, orgId, assetId);
            }
            catch (UnauthorisedException)
            {
                Mvx.Resolve<IUserInteraction>().Alert(LanguageResolver.Privileges, null, LanguageResolver.Permissions, LanguageResolver.Ok);
                return null;
            }
            catch (Exception ex)
            {
                ErrorHandler.HandleError(ex);
                return null;
            }
        }

        /// <summary>
        /// Every failure path returns false without a toast, so false cannot be told apart from an
        /// asset with engine hours disabled.
        /// </summary>
        public async Task<bool> IsEngineHoursEnabled()
        {
            if (!Connected)
            {
                return false;
            }
            try
            {
                string environment = CurrentWorkOrder == null ? CurrentEnvironment : CurrentWorkOrder.EnvironmentKey;
                // This follows the same user-type rule as GetMobileUnitConfiguration. A user who
                // is not a Prirator user must have CurrentWorkOrder set, or the catch returns
                // false.
                long assetId = _apiDataService.UserProfile.LoggedInUser == UserType.Prirator ? SelectedAsset.Id : CurrentWorkOrder.AssetId;
                return await _apiDataService.IsEngineHoursEnabled(environment, assetId);
            }
            catch (Exception ex)
            {
                ErrorHandler.HandleError(ex);
                return false;
            }
        }

        /// <summary>
        /// Takes all three identifiers from the caller; the parameterless overload below feeds it
        /// the menu asset's values.
        /// </summary>
        public async Task<ConfigGroupSummaryModel> GetConfigurationGroupSummary(string environment, long orgId,
            long assetId)
        {
            if (!Connected)
            {
                return null;
            }
            try
            {
                return await _apiDataService.GetConfigurationGroupSummary(environment, orgId, assetId);
            }
            catch (UnauthorisedException)
            {
                Mvx.Resolve<IUserInteraction>().Alert(LanguageResolver.Privileges, null, LanguageResolver.Permissions, LanguageResolver.Ok);
                return null;
            }
            catch (Exception ex)
            {
                ErrorHandler.HandleError(ex);
                return null;
            }
        }

        /// <summary>
        /// Returns true at once when the inspection for the current InspectionType already has
        /// sections, so loaded sections are reused until Clear runs. Otherwise the inspection is
        /// rebuilt, its sections are fetched for CurrentWorkOrder.Id, and then the signature is
        /// loaded.
        /// </summary>
        public async Task<bool> GetInspectionSections()
        {
            if (!Connected)
            {
                return false;
            }

            if (InspectionType == InspectionType.PostInspection)
            {
                if (_postInspection != null && _postInspection.Sections != null && _postInspection.Sections.Count > 0)
                {
                    return true;
                }
            }
            else
            {
                if (_preInspection != null && _preInspection.Sections != null && _preInspection.Sections.Count > 0)
                {
                    return true;
                }
            }
            // Rebuilding replaces any earlier inspection of this type, including its notes and
            // signature. Sections stays null until the fetch succeeds, so a failed fetch leaves
            // the check above false and the next call tries again.
            CreateInspection();
            try
            {
                var sections = await _apiDataService.GetInspectionSections(InspectionType, CurrentWorkOrder.Id);

                if (sections == null)
                {
                    Mvx.Resolve<IUserInteraction>().ToastErrorAlert(LanguageResolver.SectionsNotFetched, ToastGravity.Top);
                    return false;
                }

                if (InspectionType == InspectionType.PostInspection)
                {
                    _postInspection.Sections = sections;
                }
                else
                {
                    _preInspection.Sections = sections;
                }

                // The signature result is not checked, so true here means the sections were loaded
                // even if the signature fetch failed.
                await GetInspectionSignature();

                return true;
            }
            catch (UnauthorisedException)
            {
                Mvx.Resolve<IUserInteraction>().Alert(LanguageResolver.Privileges, null, LanguageResolver.Permissions, LanguageResolver.Ok);
                return false;
            }
            catch (Exception ex)
            {
                Mvx.Resolve<IUserInteraction>().ToastErrorAlert(LanguageResolver.SectionsNotFetched, ToastGravity.Top);
                ErrorHandler.HandleError(ex);
                return false;
            }
        }

        /// <summary>
        /// Replaces the whole Notes list of the current inspection with this section's notes, then
        /// tags each note with the section's SectionType. SaveInspectionNotes later picks notes by
        /// that SectionType. The sections must already be loaded by GetInspectionSections.
        /// </summary>
        public async Task<List<InspectionNoteViewModel>> GetInspectionSectionNotes(string sectionId)
        {
            if (!Connected)
            {
                return null;
            }
            try
            {
                var notes = await _apiDataService.GetInspectionSectionNotes(sectionId);

                if (InspectionType == InspectionType.PostInspection)
                {
                    _postInspection.Notes = notes;
                }
                else
                {
                    _preInspection.Notes = notes;
                }

                // The section is looked up among the cached sections of the current inspection
                // type, so sectionId must be one of those loaded sections.
                var section = (InspectionType == InspectionType.PostInspection ? _postInspection.Sections : _preInspection.Sections)
                    .FirstOrDefault(s => s.Id == sectionId);

                foreach (var note in notes)
                {
                    note.SectionType = section.SectionType;
                }
                return _mapper.Map<IList<ModelInspectionSectionNote>, List<InspectionNoteViewModel>>(notes);
            }
            catch (UnauthorisedException)
            {
                Mvx.Resolve<IUserInteraction>().Alert(LanguageResolver.Privileges, null, LanguageResolver.Permissions, LanguageResolver.Ok);
                return null;
            }
            catch (Exception ex)
            {
                Mvx.Resolve<IUserInteraction>().ToastErrorAlert(LanguageResolver.SectionNotesNotFetched, ToastGravity.Top);
                ErrorHandler.HandleError(ex);
                return null;
            }
        }

        /// <summary>
        /// The note id is passed directly as the attachment id; the result is the raw image bytes,
        /// or null when offline or on an error.
        /// </summary>
        public async Task<byte[]> GetInspectionSectionNoteImageById(string noteId)
        {
            if (!Connected)
            {
                return null;
            }
            try
            {
                return await _apiDataService.GetAttachmentImageAsync(noteId);
            }
            catch (UnauthorisedException)
            {
                Mvx.Resolve<IUserInteraction>().Alert(LanguageResolver.Privileges, null, LanguageResolver.Permissions, LanguageResolver.Ok);
                return null;
            }
            catch (Exception ex)
            {
                Mvx.Resolve<IUserInteraction>().ToastErrorAlert(LanguageResolver.SectionNotesNotFetched, ToastGravity.Top);
                ErrorHandler.HandleError(ex);
                return null;
            }
        }

        /// <summary>
        /// Skips the request when the current inspection already holds a signature with a server
        /// id. Otherwise it fetches the signature by inspection type and work order id and stores
        /// it in place of the blank one CreateInspection made.
        /// </summary>
        public async Task<bool> GetInspectionSignature()
        {
            if (!Connected)
            {
                return false;
            }

            try
            {
                if (InspectionType == InspectionType.PostInspection)
                {
                    if (_postInspection != null && _postInspection.Signature != null
                                                && _postInspection.Signature.Id != null)
                    {
                        await Task.Delay(1);
                        return true;
                    }
                }
                else
                {
                    if (_preInspection != null && _preInspection.Signature != null
                                               && _preInspection.Signature.Id != null)
                    {
                        await Task.Delay(1);
                        return true;
                    }
                }

                // The inspection for the current type must already exist, since the result is
                // written into it below; GetInspectionSections makes sure of that before calling
                // here.
                var signature = await _apiDataService.GetInspectionSignature(InspectionType, CurrentWorkOrder.Id);

                // A null result leaves the blank signature in place, so IsSaved stays false.
                if (signature == null)
                {
                    return false;
                }

                if (InspectionType == InspectionType.PostInspection)
                {
                    _postInspection.Signature = signature;
                }
                else
                {
                    _preInspection.Signature = signature;
                }

                return true;
            }
            catch (UnauthorisedException)
            {
                Mvx.Resolve<IUserInteraction>().Alert(LanguageResolver.Privileges, null, LanguageResolver.Permissions, LanguageResolver.Ok);
                return false;
            }
            catch (Exception ex)
            {
                Mvx.Resolve<IUserInteraction>().ToastErrorAlert(LanguageResolver.SignatureNotFetched, ToastGravity.Top);
                ErrorHandler.HandleError(ex);
                return false;
            }
        }

        /// <summary>
        /// Requires the current inspection's Signature to be non-null. Returns false without a
        /// request when there is no ImageDataUrl; otherwise it downloads the bytes and stores them
        /// as ImageData, which IsSignatureCaptured reads.
        /// </summary>
        public async Task<bool> GetInspectionSignatureImageByBody()
        {
            if (!Connected)
            {
                return false;
            }

            if (InspectionType == InspectionType.PostInspection)
            {
                if (_postInspection.Signature.ImageDataUrl == null)
                {
                    return false;
                }
            }
            else
            {
                if (_preInspection.Signature.ImageDataUrl == null)
                {
                    return false;
                }
            }

            try
            {
                var imageBytes = await _apiDataService.GetImageBodyAsync(
                    InspectionType == InspectionType.PostInspection
                        ? _postInspection.Signature.ImageDataUrl
                        : _preInspection.Signature.ImageDataUrl);

                // A null or zero-length download leaves any earlier ImageData untouched and
                // reports false.
                if (imageBytes == null || imageBytes.Count() == 0)
                {
                    return false;
                }

                if (InspectionType == InspectionType.PostInspection)
                {
                    _postInspection.Signature.ImageData = imageBytes;
                }
                else
                {
                    _preInspection.Signature.ImageData = imageBytes;
                }

                return true;
            }
            catch (UnauthorisedException exception)
            {
                Mvx.Resolve<IUserInteraction>().Alert(LanguageResolver.Privileges, null, LanguageResolver.Permissions, LanguageResolver.Ok);
                return false;
            }
            catch (Exception ex)
            {
                Mvx.Resolve<IUserInteraction>().ToastErrorAlert(LanguageResolver.SignatureImageLoadError, ToastGravity.Top);
                ErrorHandler.HandleError(ex);
                return false;
            }
        }

        /// <summary>
        /// When the API returns no device, the caller gets the empty view model built with the
        /// messenger rather than null, so null means only offline or an error. The device's items
        /// are mapped separately into MobileDeviceItems.
        /// </summary>
        public async Task<InventoryUnitViewModel> GetInventoryMobileDevice(string workOrderId, IMvxMessenger messenger)
        {
            if (!Connected)
            {
                return null;
            }
            try
            {
                var mobileDevice = await _apiDataService.GetInventoryMobileDevice(workOrderId);
                var mobileDeviceViewModel = new InventoryUnitViewModel(messenger);
                if (mobileDevice != null)
                {
                    mobileDeviceViewModel = _mapper.Map<ModelInventoryMobileDevice, InventoryUnitViewModel>(mobileDevice);
                    mobileDeviceViewModel.MobileDeviceItems =
                        _mapper.Map<List<ModelInventoryItem>, List<InventoryItemViewModel>>(mobileDevice.ItemList);
                }

                return mobileDeviceViewModel;
            }
            catch (UnauthorisedException)
            {
                Mvx.Resolve<IUserInteraction>().Alert(LanguageResolver.Privileges, null, LanguageResolver.Permissions, LanguageResolver.Ok);
                return null;
            }
            catch (Exception ex)
            {
                ErrorHandler.HandleError(ex);
                Mvx.Resolve<IUserInteraction>().ToastErrorAlert(ex.Message, ToastGravity.Top);
                return null;
            }
        }

        /// <summary>
        /// Maps the peripherals to units, then matches each unit back to its source peripheral by
        /// Id to map that peripheral's items. Ids must be unique: SingleOrDefault throws on a
        /// duplicate, which ends in the general catch with a toast of the exception message.
        /// </summary>
        public async Task<List<InventoryUnitViewModel>> GetInventorySerialisedPeripherals(string workOrderId)
        {
            if (!Connected)
            {
                return null;
            }
            try
            {
                var peripherals = await _apiDataService.GetInventoryPeripheralCollection(workOrderId);

                var peripheralUnitList = _mapper.Map<IList<ModelInventoryPeripheral>, IList<InventoryUnitViewModel>>(peripherals);

                foreach (var peripheralItem in peripheralUnitList)
                {
                    var period = peripherals
                            .SingleOrDefault(p => p.Id == peripheralItem.Id).ItemList;
                        peripheralItem.PeriperheralInventoryItems =
                            _mapper.Map<List<ModelInventoryItem>, List<InventoryItemViewModel>>(period);
                }

                return peripheralUnitList.ToList();
            }
            catch (UnauthorisedException)
            {
                Mvx.Resolve<IUserInteraction>().Alert(LanguageResolver.Privileges, null, LanguageResolver.Permissions, LanguageResolver.Ok);
                return null;
            }
            catch (Exception ex)
            {
                ErrorHandler.HandleError(ex);
                Mvx.Resolve<IUserInteraction>().ToastErrorAlert(ex.Message, ToastGravity.Top);
                return null;
            }
        }

        /// <summary>
        /// The serial numbers are filtered server-side by the current work order's id, account and
        /// fitment centre plus productName, so CurrentWorkOrder must be set.
        /// </summary>
        public async Task<List<SerialNumberViewModel>> GetAvailableInventorySerialNumbers(string productName)
        {
            if (!Connected)
            {
                return null;
            }
            try
            {
                var serialNumbers = await _apiDataService.GetAvailableInventoryAssetSerialNumbers(CurrentWorkOrder.Id,
                    CurrentWorkOrder.AccountId, CurrentWorkOrder.FitmentCenterId, productName);
                return _mapper
                    .Map<IList<ModelInventoryAsset>, IList<SerialNumberViewModel>>(serialNumbers).ToList();
            }
            catch (UnauthorisedException)
            {
                Mvx.Resolve<IUserInteraction>().Alert(LanguageResolver.Privileges, null, LanguageResolver.Permissions, LanguageResolver.Ok);
                return null;
            }
            catch (Exception ex)
            {
                ErrorHandler.HandleError(ex);
                Mvx.Resolve<IUserInteraction>().ToastErrorAlert(ex.Message, ToastGravity.Top);
                return null;
            }
        }

        /// <summary>
        /// Combines the unit's Id and PricingType with the current work order's price book and
        /// currency code.
        /// </summary>
        public async Task<List<InventoryItemViewModel>> GetAvailableInventoryItems(InventoryUnitViewModel unitViewModel)
        {
            if (!Connected)
            {
                return null;
            }
            try
            {
                var inventoryItems = await _apiDataService.GetAvailableInventoryItems(CurrentWorkOrder.Id, unitViewModel.Id,
                        CurrentWorkOrder.PriceBookId,
                        CurrentWorkOrder.CurrentIsoCode, unitViewModel.PricingType);
                return _mapper.Map<IList<ModelInventoryItem>, IList<InventoryItemViewModel>>(inventoryItems).ToList();
            }
            catch (UnauthorisedException)
            {
                Mvx.Resolve<IUserInteraction>().Alert(LanguageResolver.Privileges, null, LanguageResolver.Permissions, LanguageResolver.Ok);
                return null;
            }
            catch (Exception ex)
            {
                ErrorHandler.HandleError(ex);
                Mvx.Resolve<IUserInteraction>().ToastErrorAlert(ex.Message, ToastGravity.Top);
                return null;
            }
        }

        /// <summary>
        /// There is no connectivity check here; any failure from the client ends in a catch. Each
        /// measurement type becomes a SettingViewModel holding its enum value and description.
        /// </summary>
        public async Task<List<SettingViewModel>> GetMeasurementUnitList()
        {
            try
            {
                var list = await _apiDataService.GetMeasurementTypes();

                var settingViewModelList = new List<SettingViewModel>();

                foreach (MeasurementTypeModel model in list)
                {
                    settingViewModelList.Add(new SettingViewModel()
                    {
                        SettingEnum = model.MeasurementType,
                        SettingValue = model.Description
                    });
                }

                return settingViewModelList;
            }
            catch (UnauthorisedException)
            {
                Mvx.Resolve<IUserInteraction>().Alert(LanguageResolver.Privileges, null, LanguageResolver.Permissions, LanguageResolver.Ok);
                return null;
            }
            catch (Exception ex)
            {
                ErrorHandler.HandleError(ex);
                Mvx.Resolve<IUserInteraction>().ToastErrorAlert(LanguageResolver.ErrorGetUnitsOfMeasure, ToastGravity.Top);
                return null;
            }
        }

        /// <summary>
        /// Built in the same way as the measurement list, from consumption types.
        /// </summary>
        public async Task<List<SettingViewModel>> GetConsumptionTypeList()
        {
            try
            {
                var list = await _apiDataService.GetConsumptionTypes();

                var settingViewModelList = new List<SettingViewModel>();

                foreach (ConsumptionTypeModel model in list)
                {
                    settingViewModelList.Add(new SettingViewModel()
                    {
                        SettingEnum = model.ConsumptionType,
                        SettingValue = model.Description
                    });
                }

                return settingViewModelList;
            }
            catch (UnauthorisedException)
            {
                Mvx.Resolve<IUserInteraction>().Alert(LanguageResolver.Privileges, null, LanguageResolver.Permissions, LanguageResolver.Ok);
                return null;
            }
            catch (Exception ex)
            {
                ErrorHandler.HandleError(ex);
                Mvx.Resolve<IUserInteraction>().ToastErrorAlert(LanguageResolver.ErrorGetUnitsOfMeasure, ToastGravity.Top);
                return null;
            }
        }

        /// <summary>
        /// Built in the same way, from date format types.
        /// </summary>
        public async Task<List<SettingViewModel>> GetDateFormatTypeList()
        {
            try
            {
                var list = await _apiDataService.GetDateFormatTypes();

                var settingViewModelList = new List<SettingViewModel>();

                foreach (DateFormatTypeModel model in list)
                {
                    settingViewModelList.Add(new SettingViewModel()
                    {
                        SettingEnum = model.DateFormatType,
                        SettingValue = model.Description
                    });
                }

                return settingViewModelList;
            }
            catch (UnauthorisedException)
            {
                Mvx.Resolve<IUserInteraction>().Alert(LanguageResolver.Privileges, null, LanguageResolver.Permissions, LanguageResolver.Ok);
                return null;
            }
            catch (Exception ex)
            {
                ErrorHandler.HandleError(ex);
                Mvx.Resolve<IUserInteraction>().ToastErrorAlert(LanguageResolver.ErrorGetDateFormats, ToastGravity.Top);
                return null;
            }
        }

        /// <summary>
        /// Has no separate unauthorised branch, so that exception also gets the toast and
        /// ErrorHandler.
        /// </summary>
        public async Task<List<SettingViewModel>> GetTimeFormatTypeList()
        {
            try
            {
                var list = await _apiDataService.GetTimeFormatTypes();

                var settingViewModelList = new List<SettingViewModel>();

                foreach (TimeFormatTypeModel model in list)
                {
                    settingViewModelList.Add(new SettingViewModel()
                    {
                        SettingEnum = model.TimeFormatType,
                        SettingValue = model.Description
                    });
                }

                return settingViewModelList;
            }
            catch (Exception ex)
            {
                ErrorHandler.HandleError(ex);
                Mvx.Resolve<IUserInteraction>().ToastErrorAlert(LanguageResolver.ErrorGetTimeFormats, ToastGravity.Top);
                return null;
            }
        }

        /// <summary>
        /// Built in the same way, from date separator types.
        /// </summary>
        public async Task<List<SettingViewModel>> GetDateSeparatorTypeList()
        {
            try
            {
                var list = await _apiDataService.GetDateSeparatorTypes();

                var settingViewModelList = new List<SettingViewModel>();

                foreach (DateSeparatorTypeModel model in list)
                {
                    settingViewModelList.Add(new SettingViewModel()
                    {
                        SettingEnum = model.DateSeparatorType,
                        SettingValue = model.Description
                    });
                }
                return settingViewModelList;
            }
            catch (UnauthorisedException)
            {
                Mvx.Resolve<IUserInteraction>().Alert(LanguageResolver.Privileges, null, LanguageResolver.Permissions, LanguageResolver.Ok);
                return null;
            }
            catch (Exception ex)
            {
                ErrorHandler.HandleError(ex);
                Mvx.Resolve<IUserInteraction>().ToastErrorAlert(LanguageResolver.ErrorGetDateSeparators, ToastGravity.Top);
                return null;
            }
        }

        /// <summary>
        /// Uses the organisation list from the session or cache, marks the selected organisation,
        /// and returns selected first and the rest by name. There is no try here: errors are
        /// handled inside the helper methods.
        /// </summary>
        public async Task<ObservableCollection<OrganisationViewModel>> FetchOrganisations()
        {
            if (!Connected)
            {
                return null;
            }

            var organisations = await GetOrganisationsFromCache();
            var selectedOrganisation = await GetSelectedOrganisation();

            var viewModels = _mapper.Map<List<OrganisationModel>, List<OrganisationViewModel>>(organisations);
            if (selectedOrganisation != null)
            {
                foreach (OrganisationViewModel o in viewModels)
                {
                    if (o.OrgId == selectedOrganisation.Id)
                    {
                        o.Selected = true;
                        break;
                    }
                }
            }
            // The key d.Selected == false is false for the selected item, and false sorts before
            // true; for example, B, A (selected), C becomes A, B, C.
            viewModels = viewModels.OrderBy(d => d.Selected == false).ThenBy(d => d.Name).ToList();
            var resultCollection = new ObservableCollection<OrganisationViewModel>(viewModels);

            return resultCollection;
        }

        /// <summary>
        /// The in-memory list wins; otherwise the cache manager is asked for "OrganisationList"
        /// with GetOrgsFromApi as the fetch. An unauthorised response returns null, while other
        /// errors go to ErrorHandler and return whatever OrgsListCache holds, which may still be
        /// null.
        /// </summary>
        public async Task<List<OrganisationModel>> GetOrganisationsFromCache()
        {
            try
            {
                if (OrgsListCache == null || OrgsListCache.Count == 0)
                {
                    // only load org list once per session and reuse
                    OrgsListCache = await _cacheManager.GetOrFetchObject("OrganisationList", GetOrgsFromApi,
                    CacheExpiry.OneDay);
                }
            }
            catch (UnauthorisedException)
            {
                Mvx.Resolve<IUserInteraction>().Alert(LanguageResolver.Privileges, null, LanguageResolver.Permissions, LanguageResolver.Ok);
                return null;
            }
            catch (Exception ex)
            {
                ErrorHandler.HandleError(LanguageResolver.GenericErrorOccurred, ex, this.GetType().Name,
                    nameof(GetOrganisationsFromCache));
            }
            
            return OrgsListCache;
        }

        /// <summary>
        /// One request returns both organisations and sites for the configured server. The
        /// organisations are returned and the sites are stored as a side effect. An unauthorised
        /// response returns null; any other error shows the connectivity alert and returns the
        /// empty list created first.
        /// </summary>
        public async Task<List<OrganisationModel>> GetOrgsFromApi()
        {
            List<OrganisationModel> organisations = new List<OrganisationModel>();
            try
            {
                var orgsAndSites = await _apiDataService.GetOrganisationsAndSites(_userSettings.ServerName);

                var data = orgsAndSites;
                if (data != null)
                {
                    // Sites are taken from the same response here, so a later GetSitesFromCache
                    // call can skip its own request.
                    organisations = _mapper.Map<List<OrganisationModel>, List<OrganisationModel>>(data.Organisations);

                    // cache the site list as we seem to have it to hand
                    SiteListCache = await _cacheManager.GetOrFetchObject("SiteList", async () =>
                     _mapper.Map<List<SiteModel>, List<SiteModel>>(data.Sites),
                    CacheExpiry.OneDay);
                }
            }
            catch (UnauthorisedException)
            {
                Mvx.Resolve<IUserInteraction>().Alert(LanguageResolver.Privileges, null, LanguageResolver.Permissions, LanguageResolver.Ok);
                return null;
            }
            catch (Exception)
            {
                Mvx.Resolve<IUserInteraction>().Alert(LanguageResolver.NoConnectivityCannotFetchOrgs, null, LanguageResolver.NoConnectivity, LanguageResolver.Ok);
            }
            return organisations;
        }

        /// <summary>
        /// A null result is not remembered as "none", so every call while nothing is selected asks
        /// the cache manager again.
        /// </summary>
        public async Task<OrganisationModel> GetSelectedOrganisation()
        {
            if (_selectedOrganisation == null)
            {
                _selectedOrganisation = await _cacheManager.GetObject<OrganisationModel>("SelectedOrganisation");
            }
            return _selectedOrganisation;
        }

        /// <summary>
        /// Returns null when offline and an empty collection on other errors, unlike
        /// FetchOrganisations. Sites are filtered to the selected organisation when there is one,
        /// the selected site is marked, and selected comes first, then the rest by name.
        /// </summary>
        public async Task<ObservableCollection<SiteViewModel>> FetchSites()
        {
            if (!Connected)
            {
                return null;
            }
            // fetch the site list from cache, this is ok - sites dont change often
            try
            {
                var sites = await GetSitesFromCache();

                // SiteModel.OrgId is a string, so the organisation's numeric Id is compared
                // through ToString; for example, Id 17 matches OrgId "17".
                var selectedOrg = await GetSelectedOrganisation();
                //filter sites by org
                var filteredSites = selectedOrg != null
                    ? sites.Where(s => s.OrgId == selectedOrg.Id.ToString()).ToList()
                    : sites;


                var siteViewModels = _mapper.Map<List<SiteModel>, List<SiteViewModel>>(filteredSites);

                var selectedSite = await GetSelectedSite();
                if (selectedSite != null)
                {
                    foreach (SiteViewModel s in siteViewModels)
                    {
                        // The selected site's Id is parsed as a long for each comparison; a
                        // non-numeric id throws FormatException and ends in the general catch with
                        // the connectivity alert.
                        if (s.SiteId == long.Parse(selectedSite.Id))
                        {
                            s.Selected = true;
                            break;
                        }
                    }
                }
                // Same ordering rule as FetchOrganisations: the selected site first, then the rest
                // by Name.
                siteViewModels = siteViewModels.OrderBy(d => d.Selected == false).ThenBy(d => d.Name).ToList();
                var resultCollection = new ObservableCollection<SiteViewModel>(siteViewModels);
                return resultCollection;
            }
            catch (UnauthorisedException)
            {
                Mvx.Resolve<IUserInteraction>().Alert(LanguageResolver.Privileges, null, LanguageResolver.Permissions, LanguageResolver.Ok);
                return null;
            }
            catch (Exception ex)
            {
                Mvx.Resolve<IUserInteraction>().Alert(LanguageResolver.NoConnectivityCannotFetchSites, null, LanguageResolver.NoConnectivity, LanguageResolver.Ok);
                return new ObservableCollection<SiteViewModel>();
            }
        }

        /// <summary>
        /// Same pattern as GetOrganisationsFromCache under the "SiteList" key. It has no
        /// unauthorised branch because GetSitesFromApi already handles that case itself.
        /// </summary>
        public async Task<List<SiteModel>> GetSitesFromCache()
        {
            try
            {
                if (SiteListCache == null || SiteListCache.Count == 0)
                {
                    // only load site list once per session and reuse
                    SiteListCache = await _cacheManager.GetOrFetchObject("SiteList", GetSitesFromApi,
                    CacheExpiry.OneDay);
                }
            }
            catch (Exception ex)
            {
                ErrorHandler.HandleError(LanguageResolver.GenericErrorOccurred, ex, this.GetType().Name,
                    nameof(GetSitesFromCache));
            }

            return SiteListCache;
        }

        /// <summary>
        /// Sends the same organisations-and-sites request as GetOrgsFromApi but keeps only the
        /// sites. Every failure shows an alert and returns the empty list, so the result is never
        /// null.
        /// </summary>
        public async Task<List<SiteModel>> GetSitesFromApi()
        {
            List<SiteModel> sites = new List<SiteModel>();
            try
            {
                var orgsAndSites = await _apiDataService.GetOrganisationsAndSites(_userSettings.ServerName);

                if (orgsAndSites != null)
                {
                    sites = _mapper.Map<List<SiteModel>, List<SiteModel>>(orgsAndSites.Sites);
                }
            }
            catch (UnauthorisedException)
            {
                Mvx.Resolve<IUserInteraction>().Alert(LanguageResolver.Privileges, null, LanguageResolver.Permissions, LanguageResolver.Ok);
            }
            catch (Exception)
            {
                Mvx.Resolve<IUserInteraction>().Alert(LanguageResolver.NoConnectivityCannotFetchSites, null, LanguageResolver.NoConnectivity, LanguageResolver.Ok);
            }

            return sites;
        }

        /// <summary>
        /// The first successful load from the cache also requests Prirator permissions for that
        /// site; later calls use the in-memory value and make no request.
        /// </summary>
        public async Task<SiteModel> GetSelectedSite()
        {
            if (_selectedSite == null)
            {
                _selectedSite = await _cacheManager.GetObject<SiteModel>("SelectedSite");
                if (_selectedSite != null)
                {
                    await LoadPriratorPermissions(_selectedSite);
                }
            }
            return _selectedSite;
        }

        /// <summary>
        /// A site must be selected, since its Id is parsed as a long for the search. No results
        /// give a toast and an empty collection. The held asset is marked selected, and the list is
        /// sorted selected first, then by Description, before mapping.
        /// </summary>
        public async Task<ObservableCollection<AssetViewModel>> FetchAssetList(string searchTerm)
        {
            if (!Connected)
            {
                return null;
            }

            try
            {
                var selectedSite = await GetSelectedSite();

                var assets =
                    await _apiDataService.GetAssetSearch(_userSettings.ServerName, long.Parse(selectedSite.Id),
                        searchTerm);

                if (assets == null || assets.Count == 0)
                {
                    Mvx.Resolve<IUserInteraction>().ToastAlert(LanguageResolver.NoAssetFound, ToastGravity.Top);
                    return new ObservableCollection<AssetViewModel>();
                }

                var assetModels = _mapper.Map<List<AssetModel>, List<AssetModel>>(assets);
                if (_selectedAsset != null)
                {
                    foreach (AssetModel a in assetModels)
                    {
                        if (a.Id == _selectedAsset.Id)
                        {
                            a.Selected = true;
                            break;
                        }
                    }
                }
                // Both the ordering and the Selected flag are set on the models before mapping, so
                // the view models arrive already sorted and marked.
                return _mapper.Map<List<AssetModel>, ObservableCollection<AssetViewModel>>(assetModels.OrderBy(d => d.Selected == false).ThenBy(d => d.Description).ToList());
            }
            catch (UnauthorisedException)
            {
                Mvx.Resolve<IUserInteraction>().Alert(LanguageResolver.Privileges, null, LanguageResolver.Permissions, LanguageResolver.Ok);
                return new ObservableCollection<AssetViewModel>();
            }
            catch (Exception ex)
            {
                Mvx.Resolve<IUserInteraction>().Alert(LanguageResolver.NoConnectivityCannotFetchAssets, null, LanguageResolver.NoConnectivity, LanguageResolver.Ok);
                return new ObservableCollection<AssetViewModel>();
            }
        }

        /// <summary>
        /// Returns the uploaded image's URL, or an empty string when offline, when the client
        /// returns null or on an error; callers test for empty, not null.
        /// </summary>
        public async Task<string> UpdateAssetImage(string environment, long assetId, AllowedImageType imageType,
            byte[] imageByteArray)
        {
            if (!Connected)
            {
                return string.Empty;
            }
            try
            {
                var uploadedImage = await _apiDataService.UpdateAssetImage(environment, assetId, imageType,
                    imageByteArray, 500, 500);

                if (uploadedImage == null)
                {
                    return string.Empty;
                }

                return uploadedImage.ImageUrl;
            }
            catch (Exception ex)
            {
                ErrorHandler.HandleError(ex);
                return string.Empty;
            }
        }

        /// <summary>
        /// Sends the current inspection's notes whose SectionType equals the section's, after
        /// stamping them with section.Id. The section should therefore already be saved through
        /// SaveInspectionSection so that it has a server id.
        /// </summary>
        public async Task<bool> SaveInspectionNotes(ModelInspectionSection section)
        {
            if (!Connected)
            {
                return false;
            }
            try
            {
                List<ModelInspectionSectionNote> notes;
                if (InspectionType == InspectionType.PostInspection)
                {
                    notes = _postInspection.Notes.Where(n => n.SectionType == section.SectionType).ToList();
                }
                else
                {
                    notes = _preInspection.Notes.Where(n => n.SectionType == section.SectionType).ToList();
                }

                // Notes captured before their section had a server id get it here; those notes are
                // changed in place inside the inspection's Notes list.
                foreach (ModelInspectionSectionNote note in notes)
                {
                    note.SectionId = section.Id;
                }

                await _apiDataService.SaveInspectionSectionNotes(notes);

                Mvx.Resolve<IUserInteraction>().ToastAlert(LanguageResolver.InspectionNotesSaved);
                return true;
            }
            catch (Exception ex)
            {
                ErrorHandler.HandleError(ex);
                Mvx.Resolve<IUserInteraction>().ToastErrorAlert(LanguageResolver.InspectionNotesNotSaved);
                return false;
            }
        }

        /// <summary>
        /// Writes the returned id into the caller's section object as well as returning it. A
        /// failed call returns an empty string and leaves section.Id unchanged.
        /// </summary>
        public async Task<string> SaveInspectionSection(ModelInspectionSection section)
        {
            if (!Connected)
            {
                return string.Empty;
            }
            try
            {
                var resultId = await _apiDataService.SaveInspectionSection(section);
                section.Id = resultId;

                // The saved toast appears only for a failed-status section, the case in which
                // notes are expected to follow.
                if (section.SectionStatus == InspectionSectionStatus.Failed)
                {
                    Mvx.Resolve<IUserInteraction>().ToastAlert(LanguageResolver.InspectionNotesSaved);
                }
                return section.Id;
            }
            catch (Exception ex)
            {
                ErrorHandler.HandleError(ex);
                Mvx.Resolve<IUserInteraction>().ToastErrorAlert(LanguageResolver.InspectionNotesNotSaved);
                return string.Empty;
            }
        }

        public async Task<bool> SaveInspection()
        {
            if (!Connected)
            {
                return false;
            }
            try
            {
                // The whole inspection object for the current type is sent, including its
                // sections, notes and signature.
                await _apiDataService.SaveWorkOrderInspection(InspectionType == InspectionType.PostInspection
                    ? _postInspection
                    : _preInspection);
                Mvx.Resolve<IUserInteraction>().ToastAlert(LanguageResolver.InspectionSaved);
                return true;
            }
            catch (Exception ex)
            {
                ErrorHandler.HandleError(ex);
                Mvx.Resolve<IUserInteraction>().ToastErrorAlert(ex.Message);
                return false;
            }
        }

        /// <summary>
        /// Sends the current inspection's signature and copies the returned id back into it, which
        /// makes IsSaved true and lets GetInspectionSignature skip its request from then on.
        /// </summary>
        public async Task<bool> SaveInspectionSignature()
        {
            if (!Connected)
            {
                return false;
            }
            try
            {
                var resultId = await _apiDataService.SaveInspectionSignature(InspectionType == InspectionType.PostInspection
                    ? _postInspection.Signature
                    : _preInspection.Signature);

                Mvx.Resolve<IUserInteraction>().ToastAlert(LanguageResolver.InspectionSaved);

                // An empty id leaves the signature unsaved and returns false, though the toast
                // above has already been shown.
                if (string.IsNullOrEmpty(resultId))
                {
                    return false;
                }

                if (InspectionType == InspectionType.PostInspection)
                {
                    _postInspection.Signature.Id = resultId;
                }
                else
                {
                    _preInspection.Signature.Id = resultId;
                }

                return true;
            }
            catch (Exception ex)
            {
                ErrorHandler.HandleError(ex);
                Mvx.Resolve<IUserInteraction>().ToastErrorAlert(ex.Message);
                return false;
            }
        }

        /// <summary>
        /// Always asks the server and does not touch the locally built WorkOrderCompletionStatus
        /// object.
        /// </summary>
        public async Task<ModelWorkOrderCompletionStatus> GetWorkOrderCompletionStatus()
        {
            if (!Connected)
            {
                return null;
            }
            try
            {
                return await _apiDataService.GetWorkOrderCompletionStatus(CurrentWorkOrder.Id);
            }
            catch (Exception ex)
            {
                ErrorHandler.HandleError(ex);
                Mvx.Resolve<IUserInteraction>().ToastErrorAlert(ex.Message);
                return null;
            }
        }

        /// <summary>
        /// Returns three states: the server's IsComplete value, or null when the status is missing
        /// or the call failed. There is no connectivity check here.
        /// </summary>
        public async Task<bool?> IsWorkOrderCompleted()
        {
            try
            {
                var workOrderCompletionStatus =
                    await _apiDataService.GetWorkOrderCompletionStatus(CurrentWorkOrder.Id);

                return workOrderCompletionStatus?.IsComplete;
            }
            catch (Exception ex)
            {
                ErrorHandler.HandleError(ex);
                Mvx.Resolve<IUserInteraction>().ToastErrorAlert(ex.Message);
                return null;
            }
        }

        /// <summary>
        /// Sends the locally built status object, so changes made to WorkOrderCompletionStatus
        /// since it was created for this work order go out together.
        /// </summary>
        public async Task<bool> SaveWorkOrderStatus()
        {
            if (!Connected)
            {
                return false;
            }
            try
            {
                // The status object belongs to the current work order, so CurrentWorkOrder must be
                // set when it is read.
                await _apiDataService.SaveWorkOrderCompletionStatus(WorkOrderCompletionStatus);
                return true;
            }
            catch (Exception ex)
            {
                ErrorHandler.HandleError(ex);
                Mvx.Resolve<IUserInteraction>().ToastErrorAlert(ex.Message);
                return false;
            }
        }

        /// <summary>
        /// On success the work order is reloaded and CurrentWorkOrder is replaced by the mapped
        /// result, so later calls see the new status. The result is still true if the reload fails,
        /// in which case the old CurrentWorkOrder is kept.
        /// </summary>
        public async Task<bool> UpdateWorkOrderStatus(WorkOrderStatus status)
        {
            bool isStatusUpdated = false;
            if (!Connected)
            {
                return false;
            }
            try
            {
                isStatusUpdated = await _apiDataService.UpdateWorkOrderStatus(CurrentWorkOrder.Id, status);
            }
            catch (Exception ex)
            {
                ErrorHandler.HandleError(ex);
                Mvx.Resolve<IUserInteraction>().ToastErrorAlert(ex.Message);
                return false;
            }
            finally
            {
                // refresh the workorder from the API
                if (isStatusUpdated)
                {
                    // GetWorkOrderDetails returns null on failure, which is why the null check
                    // keeps the existing work order rather than clearing it.
                    var refreshedWorkOrder = await GetWorkOrderDetails(CurrentWorkOrder.Id);
                    if (refreshedWorkOrder != null)
                    {
                        CurrentWorkOrder = _mapper.Map<ModelWorkOrder, OrderViewModel>(refreshedWorkOrder);
                    }
                }
            }

            return isStatusUpdated;
        }

        /// <summary>
        /// Sends only the values the view model allows to change. The environment and organisation
        /// follow the same work-order-first rule as FetchDiagnosticData.
        /// </summary>
        public async Task<bool> UpdateDiagnosticConfigValues(DiagnosticConfigDetailViewModel vm)
        {
            if (!Connected)
            {
                return false;
            }

            try
            {
                // A value the view model may not update is sent as null instead of its current
                // reading.
                MobileUnitConfigurationModel model = new MobileUnitConfigurationModel()
                {
                    Odometer = vm.CanUpdateOdo ? vm.Odometer : null,
                    EngineHours = vm.CanUpdateEngineHours ? vm.EngineHours : null
                };

                string environment = CurrentWorkOrder == null ? _currentEnvironment : CurrentWorkOrder.EnvironmentKey;
                long orgId = CurrentWorkOrder == null ? (await GetSelectedOrganisation()).Id : CurrentWorkOrder.OrganisationId;

                // A work order's asset wins; for example, with no work order and selected asset 9
                // the update goes to asset 9.
                long assetId = CurrentWorkOrder?.AssetId ?? _selectedAsset.Id;
                await _apiDataService.UpdateMobileUnitConfiguration(environment, orgId, assetId, model);

                return true;
            }
            catch (Exception ex)
            {
                ErrorHandler.HandleError(ex);
                Mvx.Resolve<IUserInteraction>().ToastErrorAlert(ex.Message);
                return false;
            }
        }

        /// <summary>
        /// The quantity is changed within the current work order, so CurrentWorkOrder must be set.
        /// </summary>
        public async Task<bool> UpdateItemQuantity(string caseProductId, int newQuantity)
        {
            if (!Connected)
            {
                return false;
            }
            try
            {
                return await _apiDataService.UpdateInventoryItemQuantity(CurrentWorkOrder.Id, caseProductId, newQuantity);
            }
            catch (Exception ex)
            {
                ErrorHandler.HandleError(ex);
                Mvx.Resolve<IUserInteraction>().ToastErrorAlert(ex.Message);
                return false;
            }
        }

        /// <summary>
        /// There is no connectivity check here; any failure from the client ends in the catch with
        /// a toast of the exception message.
        /// </summary>
        public async Task<bool> ChangeInventoryAssetSerialNumber(string caseProductId, string newAssetId)
        {
            try
            {
                return
                    await _apiDataService.ChangeInventoryAssetSerialNumber(CurrentWorkOrder.Id, caseProductId,
                        newAssetId);
            }
            catch (Exception ex)
            {
                ErrorHandler.HandleError(ex);
                Mvx.Resolve<IUserInteraction>().ToastErrorAlert(ex.Message);
                return false;
            }
        }

        /// <summary>
        /// Adds quantity of itemId under the given case product of the current work order; there is
        /// no connectivity check here.
        /// </summary>
        public async Task<bool> AddInventoryItem(string caseProductId, string itemId, int quantity)
        {
            try
            {
                return await _apiDataService.AddInventoryItem(CurrentWorkOrder.Id, caseProductId, itemId, quantity);
            }
            catch (Exception ex)
            {
                ErrorHandler.HandleError(ex);
                Mvx.Resolve<IUserInteraction>().ToastErrorAlert(ex.Message);
                return false;
            }
        }

        /// <summary>
        /// Removes the item from the current work order; there is no connectivity check here.
        /// </summary>
        public async Task<bool> RemoveInventoryItem(string itemId)
        {
            try
            {
                return await _apiDataService.RemoveInventoryItem(CurrentWorkOrder.Id, itemId);
            }
            catch (Exception ex)
            {
                ErrorHandler.HandleError(ex);
                Mvx.Resolve<IUserInteraction>().ToastErrorAlert(ex.Message);
                return false;
            }
        }

        /// <summary>
        /// Reads five display settings, replaces "notset" or "unknown" (compared in lower case)
        /// with a default, parses each into its enum and sends them together. For example, "NotSet"
        /// for measurement becomes "Metric", then MeasurementType.Metric. An unrecognised or null
        /// setting throws, which ends in the catch with false.
        /// </summary>
        public async Task<bool> UpdateSystemUserSettings()
        {
            if (!Connected)
            {
                return false;
            }
            try
            {
                string measurementType = Mvx.Resolve<IUserSettings>().MeasurementType;
                string consumptionType = Mvx.Resolve<IUserSettings>().ConsumptionType;
                string dateSeparatorType = Mvx.Resolve<IUserSettings>().DateSeparatorType;
                string dateFormatType = Mvx.Resolve<IUserSettings>().DateFormatType;
                string timeFormatType = Mvx.Resolve<IUserSettings>().TimeFormatType;

                string notSet = "notset";
                string unknown = "unknown";

                if (measurementType.ToLower() == notSet || measurementType.ToLower() == unknown)
                {
                    // *** the measurement type is mandatory, so we need to default it to s.th.
                    measurementType = MeasurementType.Metric.ToString(); // default
                }
                if (consumptionType.ToLower() == notSet || consumptionType.ToLower() == unknown)
                {
                    consumptionType = ConsumptionType.VolumeUnitsPer100DistanceUnits.ToString(); //default
                }
                if (dateSeparatorType.ToLower().Equals(notSet) || dateSeparatorType.ToLower().Equals(unknown))
                {
                    dateSeparatorType = DateSeparatorType.SepForward.ToString(); //default
                }
                if (dateFormatType.ToLower().Equals(notSet) || dateFormatType.ToLower().Equals(unknown))
                {
                    dateFormatType = DateFormatType.DateYYYYMMDD.ToString(); // default
                }
                if (timeFormatType.ToLower().Equals(notSet) || timeFormatType.ToLower().Equals(unknown))
                {
                    timeFormatType = TimeFormatType.Time24Hour.ToString(); // default
                }

                // Enum.Parse here is case-sensitive, so a stored value must match the enum name
                // exactly; the defaults above come from ToString and always do.
                MeasurementType measurementTypeEnum = (MeasurementType)Enum.Parse(typeof(MeasurementType), measurementType);
                ConsumptionType consumptionTypeEnum = (ConsumptionType)Enum.Parse(typeof(ConsumptionType), consumptionType);
                DateSeparatorType dateSeparatorTypeEnum = (DateSeparatorType)Enum.Parse(typeof(DateSeparatorType), dateSeparatorType);
                DateFormatType dateFormatTypeEnum = (DateFormatType)Enum.Parse(typeof(DateFormatType), dateFormatType);
                TimeFormatType timeFormatTypeEnum = (TimeFormatType)Enum.Parse(typeof(TimeFormatType), timeFormatType);

                var settingsModel = new SystemUserSettingsModel()
                {
                    Measurement = measurementTypeEnum,
                    Consumption = consumptionTypeEnum,
                    DateSeparator = dateSeparatorTypeEnum,
                    DateFormat = dateFormatTypeEnum,
                    TimeFormat = timeFormatTypeEnum
                };
                return await _apiDataService.UpdateSystemUserSettings(settingsModel);
            }
            catch (Exception ex)
            {
                ErrorHandler.HandleError(ex);
                Mvx.Resolve<IUserInteraction>().ToastErrorAlert(ex.Message);
                return false;
            }
        }

        /// <summary>
        /// The server's Name becomes the environment used whenever there is no current work order.
        /// </summary>
        public void UpdateCurrentEnvironment(Server server)
        {
            _currentEnvironment = server.Name;
        }

        /// <summary>
        /// Accepts either an organisation view model, which is mapped, or a model, which is stored
        /// as is; any other type leaves the selection null after ClearSelections. The result is
        /// then written under "SelectedOrganisation" with no expiry, a key ClearSelections has just
        /// invalidated.
        /// </summary>
        public async Task UpdateSelectedOrganisation<TOrganisation>(TOrganisation organisation)
        {
            // changing org - kill derivative data
            await ClearSelections();

            // The cast goes through object because a generic type parameter cannot be cast
            // directly to a class type.
            if (organisation is OrganisationViewModel)
            {
                _selectedOrganisation = _mapper.Map<OrganisationViewModel, OrganisationModel>((OrganisationViewModel)(object)organisation);
            }
            else if (organisation is OrganisationModel)
            {
                _selectedOrganisation = (OrganisationModel)(object)organisation;
            }

            await _cacheManager.GetOrFetchObject("SelectedOrganisation", async () => _selectedOrganisation, CacheExpiry.Never);
        }

        /// <summary>
        /// Clears only the asset and the stored site, so the organisation stays chosen. The value
        /// the cache manager returns becomes _selectedSite before permissions are loaded for it.
        /// </summary>
        public async Task UpdateSelectedSite<TSite>(TSite site)
        {
            _selectedAsset = null;
            await _cacheManager.Invalidate("SelectedSite");

            if (site is SiteViewModel)
            {
                _selectedSite = _mapper.Map<SiteViewModel, SiteModel>((SiteViewModel)(object)site);
            }
            else if (site is SiteModel)
            {
                _selectedSite = (SiteModel)(object)site;
            }

            _selectedSite = await _cacheManager.GetOrFetchObject("SelectedSite", async () => _selectedSite, CacheExpiry.Never);
            // Permissions are scoped to the site, so they are reloaded every time the site
            // changes. LoadPriratorPermissions does nothing for a null site or for users who are
            // not Prirator users.
            await LoadPriratorPermissions(_selectedSite);

        }

        /// <summary>
        /// Unlike the organisation and site, the asset is kept only in memory and is not written to
        /// the cache manager.
        /// </summary>
        public void UpdateSelectedAsset(AssetViewModel asset)
        {
            _selectedAsset = _mapper.Map<AssetViewModel, AssetModel>(asset);
        }

        /// <summary>
        /// Resets the in-memory organisation, site and asset and removes the two stored selections;
        /// the lists, the inspections and CurrentWorkOrder are left as they are.
        /// </summary>
        public async Task ClearSelections()
        {
            _selectedAsset = null;
            _selectedSite = null;
            _selectedOrganisation = null;
            await _cacheManager.Invalidate("SelectedSite");
            await _cacheManager.Invalidate("SelectedOrganisation");
        }

        /// <summary>
        /// Drops both list copies from memory and cache, so the next GetOrganisationsFromCache or
        /// GetSitesFromCache call fetches them again.
        /// </summary>
        public async Task ClearCache()
        {
            OrgsListCache = null;
            SiteListCache = null;
            await _cacheManager.Invalidate("OrganisationList");
            await _cacheManager.Invalidate("SiteList");
        }

        /// <summary>
        /// Acts only when the stored UserType string equals the Prirator enum name. A site id that
        /// does not parse as a long is skipped with no request and no message. The user type is
        /// passed to the client as a short.
        /// </summary>
        public async Task LoadPriratorPermissions(SiteModel site)
        {
            if (site == null)
            {
                return;
            }

            // only for Prirator users - workorder user should be loaded already
            if (_userSettings.UserType == UserType.Prirator.ToString())
            {
                long siteId = 0;
                if (long.TryParse(site.Id, out siteId))
                {
                    await _apiDataService.LoadPermissions(CurrentEnvironment, (short)UserType.Prirator, siteId);
                }
            }
        }

        public async Task<bool> LogOut()
        {
            try
            {
                // Auto-login is turned off first, so it stays off even if a later step throws.
                Mvx.Resolve<IUserSettings>().AutoLogin = false;

                await ClearSelections();
                await ClearCache();

                // The environment is chosen by the same work-order-first rule as the other calls.
                string environment = CurrentWorkOrder == null ? _currentEnvironment : CurrentWorkOrder.EnvironmentKey;

                // we dont care about the result, if the api doesnt
                // do the session reset - the token will just expire
                await _apiDataService.Logout(environment);
                return true;
            }
            catch (Exception ex)
            {
                ErrorHandler.HandleError(ex);
                Mvx.Resolve<IUserInteraction>().ToastErrorAlert(LanguageResolver.LogOutCallFailed, ToastGravity.Top);
                return false;
            }
        }

        /// <summary>
        /// Empties the notes and section lists in place before dropping both inspections, so any
        /// other holder of those list instances, such as an object read earlier through Inspection,
        /// sees them emptied too. InspectionType goes back to PreInspection.
        /// </summary>
        public void Clear()
        {
            if (_preInspection != null)
            {
                if (_preInspection.Sections != null)
                {
                    _preInspection.Sections.Clear();
                }
                if (_preInspection.Notes != null)
                {
                    _preInspection.Notes.Clear();
                }
                _preInspection.Signature = null;
                _preInspection = null;
            }
            if (_postInspection != null)
            {
                if (_postInspection.Sections != null)
                {
                    _postInspection.Sections.Clear();
                }
                if (_postInspection.Notes != null)
                {
                    _postInspection.Notes.Clear();
                }
                _postInspection.Signature = null;
                _postInspection = null;
            }
            InspectionType = InspectionType.PreInspection;
        }

        /// <summary>
        /// FetchOrders clears this after a successful fetch; nothing in this class sets it to true.
        /// </summary>
        public bool ForceFetch { get; set; }

        /// <summary>
        /// Decides which of the two inspections the inspection methods and properties read and
        /// write; any value other than PostInspection selects the pre-inspection.
        /// </summary>
        public InspectionType InspectionType { get; set; }
        public InspectionSectionType CurrentSectionType { get; set; }

        /// <summary>
        /// Reading this has a side effect: when offline it shows the no-connectivity toast, so each
        /// method that checks it shows that toast once per call.
        /// </summary>
        public bool Connected
        {
            get
            {
                var connectivity = CrossConnectivity.Current;
                if (!connectivity.IsConnected)
                {
                    Mvx.Resolve<IUserInteraction>().ToastErrorAlert(LanguageResolver.NoConnectivityCannotUpdate, ToastGravity.Top);
                    return false;
                }

                return true;
            }
        }

        /// <summary>
        /// Set by callers and replaced by UpdateWorkOrderStatus after a status change; when it is
        /// null, the environment and organisation fall back to the selections.
        /// </summary>
        public OrderViewModel CurrentWorkOrder { get; set; }

        public string MobileDeviceType { get; set; }

        /// <summary>
        /// Both the getter and the setter go through InspectionType, so a value set under one type
        /// is not visible after switching to the other.
        /// </summary>
        public ModelWorkOrderInspection Inspection
        {
            get
            {
                return InspectionType == InspectionType.PostInspection ? _postInspection : _preInspection;
            }
            set
            {
                if (InspectionType == InspectionType.PostInspection)
                {
                    _postInspection = value;
                }
                else
                {
                    _preInspection = value;
                }
            }
        }

        /// <summary>
        /// True once the current inspection's signature holds image bytes, which
        /// GetInspectionSignatureImageByBody or a caller sets.
        /// </summary>
        public bool IsSignatureCaptured
        {
            get
            {
                if (InspectionType == InspectionType.PostInspection)
                {
                    return _postInspection.Signature != null && _postInspection.Signature.ImageData != null;
                }

                return _preInspection.Signature.ImageData != null;
            }
        }

        /// <summary>
        /// True once the current inspection's signature has a server id, from
        /// SaveInspectionSignature or from a signature loaded by GetInspectionSignature.
        /// </summary>
        public bool IsSaved
        {
            get
            {
                if (InspectionType == InspectionType.PostInspection)
                {
                    return _postInspection.Signature != null
                           && !string.IsNullOrEmpty(_postInspection.Signature.Id);
                }

                return _preInspection.Signature != null && !string.IsNullOrEmpty(_preInspection.Signature.Id);
            }
        }

        /// <summary>
        /// CurrentWorkOrder must be non-null when this is read. Changes made to the returned object
        /// build up until SaveWorkOrderStatus sends them.
        /// </summary>
        public ModelWorkOrderCompletionStatus WorkOrderCompletionStatus
        {
            get
            {
                // The object is reused while CurrentWorkOrder stays the same; another work order
                // gets a fresh one.
                if (_workOrderCompletionStatus == null || _workOrderCompletionStatus.WorkOrderId != CurrentWorkOrder.Id)
                {
                    _workOrderCompletionStatus = new ModelWorkOrderCompletionStatus();
                    _workOrderCompletionStatus.WorkOrderId = CurrentWorkOrder.Id;
                }
                return _workOrderCompletionStatus;
            }
        }

        /// <summary>
        /// Read-only here; UpdateCurrentEnvironment is the only way to change it.
        /// </summary>
        public string CurrentEnvironment
        {
            get
            {
                return _currentEnvironment;
            }
        }

        /// <summary>
        /// Read-only view of the asset set by UpdateSelectedAsset; it is null after a site or
        /// organisation change.
        /// </summary>
        public AssetModel SelectedAsset
        {
            get
            {
                return _selectedAsset;
            }
        }

        /// <summary>
        /// Builds a new inspection for the current InspectionType only, with an empty notes list
        /// and a blank signature tagged with that type. Sections stays null until
        /// GetInspectionSections assigns it.
        /// </summary>
        private void CreateInspection()
        {
            if (InspectionType == InspectionType.PostInspection)
            {
                _postInspection = new ModelWorkOrderInspection();
                _postInspection.Notes = new List<ModelInspectionSectionNote>();
                _postInspection.Signature = new ModelInspectionSignature
                {
                    InspectionType = InspectionType.PostInspection
                };
            }
            else
            {
                _preInspection = new ModelWorkOrderInspection();
                _preInspection.Notes = new List<ModelInspectionSectionNote>();
                _preInspection.Signature = new ModelInspectionSignature()
                {
                    InspectionType = InspectionType.PreInspection
                };
            }
        }

        /// <summary>
        /// Returns the raw API model with no mapping. A null from the API becomes a new empty
        /// model, so null here means only offline or an error.
        /// </summary>
        public async Task<ModelInventoryMobileDevice> FetchGetInventoryMobileDevice(string workOrderId)
        {
            if (!Connected)
            {
                return null;
            }
            try
            {
                var modelInventoryMobileDevice = await _apiDataService.GetInventoryMobileDevice(workOrderId);
                var mobileDeviceViewModel = new ModelInventoryMobileDevice();
                if (modelInventoryMobileDevice != null)
                {
                    return modelInventoryMobileDevice;
                }

                return mobileDeviceViewModel;
            }
            catch (UnauthorisedException)
            {
                Mvx.Resolve<IUserInteraction>().Alert(LanguageResolver.Privileges, null, LanguageResolver.Permissions, LanguageResolver.Ok);
                return null;
            }
            catch (Exception ex)
            {
                ErrorHandler.HandleError(ex);
                Mvx.Resolve<IUserInteraction>().ToastErrorAlert(ex.Message, ToastGravity.Top);
                return null;
            }
        }

        /// <summary>
        /// Returns the raw peripheral models with no mapping; null when offline or on an error.
        /// </summary>
        public async Task<List<ModelInventoryPeripheral>> FetchGetInventoryPeripherals(string workOrderId)
        {
            if (!Connected)
            {
                return null;
            }
            try
            {
                var peripherals = await _apiDataService.GetInventoryPeripheralCollection(workOrderId);
                return peripherals;
            }
            catch (UnauthorisedException)
            {
                Mvx.Resolve<IUserInteraction>().Alert(LanguageResolver.Privileges, null, LanguageResolver.Permissions, LanguageResolver.Ok);
                return null;
            }
            catch (Exception ex)
            {
                ErrorHandler.HandleError(ex);
                Mvx.Resolve<IUserInteraction>().ToastErrorAlert(ex.Message, ToastGravity.Top);
                return null;
            }
        }

        /// <summary>
        /// Returns the raw item models with no mapping; null when offline or on an error.
        /// </summary>
        public async Task<List<ModelInventoryItem>> FetchGetInventoryItems(string workOrderId, string caseProductId, string priceBookId, string currencyIsoCode, string pricingType)
        {
            if (!Connected)
            {
                return null;
            }

            try
            {
                var inventoryItems = await _apiDataService.GetAvailableInventoryItems(workOrderId, caseProductId,
                        CurrentWorkOrder.PriceBookId,
                        currencyIsoCode, pricingType);
                return inventoryItems;
            }
            catch (UnauthorisedException)
            {
                Mvx.Resolve<IUserInteraction>().Alert(LanguageResolver.Privileges, null, LanguageResolver.Permissions, LanguageResolver.Ok);
                return null;
            }
            catch (Exception ex)
            {
                ErrorHandler.HandleError(ex);
                Mvx.Resolve<IUserInteraction>().ToastErrorAlert(ex.Message, ToastGravity.Top);
                return null;
            }
        }

        /// <summary>
        /// The properties from here to IsAssetBluetoothDevice only store values and have no logic
        /// here; of them, this class itself sets only FmVehicleId.
        /// </summary>
        public bool IsItemQuantityUpdated { get; set; }

        public int ItemQuantityIndex { get; set; }

        public string ItemQuantityValueString { get; set; }

        public bool HasInventorySerialNumberChanged { get; set; }

        public bool HasInventoryItemChanged { get; set; }

        public string ItemLabel { get; set; }

        public string ItemValue { get; set; }

        public string ParentId { get; set; }

        public int ItemQuantity { get; set; }

        public List<string> ExcludeItems { get; set; }

        public string AddItemId { get; set; }
        public string AddItemDeviceId { get; set; }
        public string AddItemNewQty { get; set; }
        public string AddItemWorkOrderId { get; set; }
        public string AddItemParentId { get; set; }
        public bool IsInventoryItemAdded { get; set; }
        public string InventoryIndexString { get; set; }
        public string RowIndexString { get; set; }
        public string CellIndexString { get; set; }
        public bool CellDidDoDone { get; set; }

        public bool IsBusyUpdating { get; set; }

        public bool CanAutoLogin { get; set; }

        public string TracerString { get; set; }

        public bool IsCentralPoweredOn { get; set; }
        public bool HasDiscoveredTalsaTixDevice { get; set; }

        public List<BluetoothDeviceViewModel> BLEDevices { get; set; }

        public int ScansCount { get; set; }
        public int ScansCountSub { get; set; }

        public bool IsDiscoveryViewModel { get; set; }

        public string DeviceIMEI { get; set; }

        public bool MustAutoConnect { get; set; }

        public bool HasAddedTalsatixDevice { get; set; }
        public int HasFetchedCount { get; set; }

        public bool IsConnectedPeripheral { get; set; }

        public bool IsDiagnosticsMode { get; set; }

        /// <summary>
        /// Empty after any GetAssetSummary call that did not succeed, otherwise the text of the
        /// asset's FmVehicleId.
        /// </summary>
        public string FmVehicleId { get; set; }

        public bool IsAssetBluetoothDevice { get; set; }

        /// <summary>
        /// Fixed when the service is constructed; changing the variable later has no effect on an
        /// existing instance.
        /// </summary>
        public bool IsDebugMode => _isDebugMode;

        #region The asset menu flow

        public bool NavigateFromMenu { get; set; }

        /// <summary>
        /// Reads only the in-memory selection, so it is 0 until GetSelectedOrganisation has loaded
        /// one or after ClearSelections.
        /// </summary>
        public long CurrentOrganisationId64 => _selectedOrganisation?.Id ?? 0;

        /// <summary>
        /// The asset menu's screens share one set of asset details: the calls below that take no
        /// asset are for its asset, organisation and environment.
        /// </summary>
        private static ViewModels.Interfaces.IAssetDetailsViewModel MenuAsset => Mvx.Resolve<ViewModels.Interfaces.IAssetDetailsViewModel>();

        /// <summary>
        /// Each MenuAsset read resolves the view model again from Mvx; here all three values are
        /// read in turn from those resolutions.
        /// </summary>
        public Task<InstallSummaryModel> GetInstallSummary()
        {
            return GetInstallSummary(MenuAsset.Environment, MenuAsset.OrganisationId, MenuAsset.LongAssetId);
        }

        public Task<ConfigGroupSummaryModel> GetConfigurationGroupSummary()
        {
            return GetConfigurationGroupSummary(MenuAsset.Environment, MenuAsset.OrganisationId, MenuAsset.LongAssetId);
        }

        /// <summary>
        /// The asset image is updated for the menu asset using the same rules as the four-argument
        /// overload: an empty string means no URL.
        /// </summary>
        public Task<string> UpdateAssetImage(AllowedImageType imageType, byte[] imageByteArray)
        {
            return UpdateAssetImage(MenuAsset.Environment, MenuAsset.LongAssetId, imageType, imageByteArray);
        }

        /// <summary>
        /// Takes the organisation after the asset, unlike most calls here; null when offline or on
        /// any error.
        /// </summary>
        public Task<TripModel> GetLatestTripForAsset(string environment, long assetId, long orgId)
        {
            return FetchForMenu(() => _apiDataService.GetLatestTripForAsset(environment, assetId, orgId));
        }

        public Task<Mobile.Api.Common.Models.Fleet.AssetModel> UpdateAssetDetails(string environment, Mobile.Api.Common.Models.Fleet.AssetModel asset)
        {
            return FetchForMenu(() => _apiDataService.UpdateAssetDetails(environment, asset));
        }

        public Task<Mobile.Api.Common.Models.Diagnostics.PreDiagnosticsDataModel> GetPreDiagnosticsDataModel(string environment, long orgId, long assetId)
        {
            return FetchForMenu(() => _apiDataService.GetPreDiagnosticsInfo(environment, orgId, assetId));
        }

        /// <summary>
        /// MenuAsset is resolved once into a local, so the environment, organisation and asset all
        /// come from the same instance.
        /// </summary>
        public Task<Mobile.Api.Common.Models.Config.AssignImeiMobileUnit> AssignImei(string imei)
        {
            var asset = MenuAsset;
            return FetchForMenu(() => _apiDataService.AllocateImei(asset.Environment, asset.OrganisationId, asset.LongAssetId, imei));
        }

        /// <summary>
        /// The client call returns nothing, so the lambda returns true to fit FetchForMenu;
        /// failures are only logged and the caller cannot tell that they happened.
        /// </summary>
        public Task RequestMobileUnitConfigurationCompile(bool autoUpload)
        {
            var asset = MenuAsset;
            return FetchForMenu(async () =>
            {
                await _apiDataService.RequestMobileUnitCompileUpload(asset.Environment, asset.OrganisationId, asset.LongAssetId, autoUpload);
                return true;
            });
        }

        public Task<List<string>> GetActionsForConfigurationStatus(string configurationStatus)
        {
            return FetchForMenu(() => _apiDataService.GetActionsForConfigurationStatus(MenuAsset.Environment, configurationStatus));
        }

        /// <summary>
        /// The organisation and asset come from the caller, but the environment comes from the menu
        /// asset.
        /// </summary>
        public Task UpdateMobileUnitFirmware(long orgId, long assetId)
        {
            return FetchForMenu(async () =>
            {
                await _apiDataService.UploadPreferredFirmwareVersion(MenuAsset.Environment, orgId, assetId);
                return true;
            });
        }

        /// <summary>
        /// The last statuses of one kind of message (a CommsType), each with its status told in words.
        /// </summary>
        public async Task<ObservableCollection<CommsLogViewModel>> GetLastMessageStatusesForTypes(int requestFlags)
        {
            // Resolved once, so every value sent describes the same asset.
            var asset = MenuAsset;
            var logs = await FetchForMenu(() => _apiDataService.GetLastMessageStatusesForTypes(asset.Environment, asset.OrganisationId, asset.LongAssetId, requestFlags));
            // FetchForMenu gives null when offline or on an error, and that null is passed on
            // unchanged.
            if (logs == null)
            {
                return null;
            }
            // Firmware and configuration uploads have lists of their own; settings, odometer and
            // engine hours are mobile commands.
            var entries = requestFlags == (int)CommsType.Firmware ? logs.FirmwareUploadLogs
                : requestFlags == (int)CommsType.Config ? logs.ConfigurationUploadLogs : logs.MobileCommandsUploadLogs;
            // A null list becomes an empty collection. requestFlags must equal one CommsType value
            // exactly: Firmware and Config pick their own lists, and any other value reads the
            // mobile command logs. The flag is also passed to the converter as a byte.
            return new ObservableCollection<CommsLogViewModel>((entries ?? new List<Mobile.Api.Common.Models.Config.CommsLogEntry>()).Select(entry => new CommsLogViewModel
            {
                CommandIdType = entry.MessageSubTypeStr,
                DateTimeOffSet = entry.ZonedMessageStatusDate,
                Message = Converters.CommsLogConverter.GetMessageStatusForType(entry.MessageStatusStr, (byte)requestFlags, entry.Value),
                Value = entry.Value
            }));
        }

        /// <summary>
        /// The asset's latest trips, newest first, each with its events.
        /// </summary>
        public async Task<ObservableCollection<TripViewModel>> FetchTripList(int quantity, TripsViewModel tripsViewModel)
        {
            // The asset comes from the given trips view model, not from MenuAsset.
            var asset = tripsViewModel.AssetDetailsViewModel;
            var trips = await FetchForMenu(() => _apiDataService.GetLastTripsForAsset(asset.Environment, asset.OrganisationId, asset.LongAssetId, quantity));
            if (trips == null)
            {
                return null;
            }
            // Distances use "0.#" and speeds "0", so 12.34 shows "12.3 km", 12.0 shows "12 km" and
            // 87.6 shows "88 km/h". Each trip's events share the trip's date text.
            return new ObservableCollection<TripViewModel>(trips.Select(trip =>
            {
                var dateOfTrip = trip.StartDateTime.DateTime.ToString("ddd, dd MMM yyyy");
                return new TripViewModel
                {
                    DateOfTrip = dateOfTrip,
                    StartDateTimeUTC = trip.StartDateTime.UtcIsoDateTimeString,
                    EndDateTimeUTC = trip.EndDateTime.UtcIsoDateTimeString,
                    TripStartDateTime = trip.StartDateTime.DateTimeString,
                    TripEndDateTime = trip.EndDateTime.DateTimeString,
                    TripStartLocation = trip.StartPosition,
                    TripEndLocation = trip.EndPosition,
                    DurationValue = trip.Duration.ToString(@"hh\:mm\:ss"),
                    DistanceValue = trip.Distance.ToString("0.#") + " km",
                    MaxSpeedValue = trip.MaxSpeed.ToString("0") + " km/h",
                    EventsCountValue = trip.NumEvents.ToString(),
                    EventsList = ToEventViewModels(trip.eventsList, dateOfTrip)
                };
            }));
        }

        /// <summary>
        /// Fetches every event in the range; the active-only variant below differs only by the flag
        /// it passes.
        /// </summary>
        public Task<ObservableCollection<EventViewModel>> FetchEventsListForTrip(string startDateTimeUtc, string endDateTimeUtc, string dateOfTrip)
        {
            return FetchEvents(startDateTimeUtc, endDateTimeUtc, dateOfTrip, false);
        }

        public Task<ObservableCollection<EventViewModel>> FetchActiveEventsListForTrip(string startDateTimeUtc, string endDateTimeUtc, string dateOfTrip)
        {
            return FetchEvents(startDateTimeUtc, endDateTimeUtc, dateOfTrip, true);
        }

        /// <summary>
        /// The trip's summary text, each token of its template replaced by its value and unit.
        /// </summary>
        public async Task<string> GetDetailedTripInfo(string startDateTimeUtc, string endDateTimeUtc)
        {
            // Replaces each token in list order, starting from the template: template "Drove {d}"
            // with value 12 and unit km becomes "Drove 12 km", or "Drove 12" when the unit is
            // empty. Because replacements run in turn, a value containing a later token is
            // replaced too. The result is null when no summary came back.
            var asset = MenuAsset;
            var summary = await FetchForMenu(() => _apiDataService.GetTripSummaryText(asset.Environment, asset.LongAssetId, startDateTimeUtc, endDateTimeUtc));
            return summary?.TemplateReplacements.Aggregate(summary.Template, (text, replacement) =>
                text.Replace(replacement.Token, string.IsNullOrEmpty(replacement.ValueUnit) ? replacement.Value : replacement.Value + " " + replacement.ValueUnit));
        }

        /// <summary>
        /// activeOnly is passed to the request, and null from FetchForMenu stays null rather than
        /// becoming an empty list.
        /// </summary>
        private async Task<ObservableCollection<EventViewModel>> FetchEvents(string startDateTimeUtc, string endDateTimeUtc, string dateOfTrip, bool activeOnly)
        {
            var asset = MenuAsset;
            var events = await FetchForMenu(() => _apiDataService.GetEventsFromRange(asset.Environment, asset.OrganisationId, asset.LongAssetId, startDateTimeUtc, endDateTimeUtc, activeOnly));
            return events == null ? null : ToEventViewModels(events, dateOfTrip);
        }

        /// <summary>
        /// A null list gives an empty collection. Each event is copied field by field and stamped
        /// with the trip's date text.
        /// </summary>
        private static ObservableCollection<EventViewModel> ToEventViewModels(List<Mobile.Api.Common.Models.Fleet.TripEvent> events, string dateOfTrip)
        {
            return new ObservableCollection<EventViewModel>((events ?? new List<Mobile.Api.Common.Models.Fleet.TripEvent>()).Select(tripEvent => new EventViewModel
            {
                DateOfTrip = dateOfTrip,
                EventTypeId = tripEvent.EventTypeId,
                EventDiscription = tripEvent.EventDiscription,
                StartDateTime = tripEvent.StartDateTime,
                EndDateTime = tripEvent.EndDateTime,
                Duration = tripEvent.Duration,
                ReturnValue = tripEvent.ReturnValue,
                PositionSource = tripEvent.PositionSource,
                IsActiveEventModel = tripEvent.IsActiveEvent
            }));
        }

        /// <summary>
        /// The asset menu's calls: none offline, and a failure is reported and gives no result.
        /// </summary>
        private async Task<T> FetchForMenu<T>(Func<Task<T>> fetch)
        {
            if (!Connected)
            {
                // default(T) is null for reference results and false for bool, so a wrapped call
                // such as the compile request ends as false when offline.
                return default(T);
            }
            try
            {
                return await fetch();
            }
            catch (Exception ex)
            {
                // There is no separate unauthorised branch and no toast, so every failure in the
                // menu calls is only passed to ErrorHandler.
                ErrorHandler.HandleError(ex);
                return default(T);
            }
        }

        #endregion
    }
}

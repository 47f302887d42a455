/*
 * Converts between the remote API's DTO classes and the client's model classes in both directions,
 * as extension methods grouped into authorisation and users, work orders, inspection sections,
 * note and signature attachments, inventory devices and price-book entries. Most list overloads
 * return an empty list for null or empty input and map each element through the matching
 * single-item converter. Inspection section lists are padded with placeholder sections for any
 * missing default section type. Inventory device lists are split into parent units and child items
 * by matching a child's service contract to a parent's device id. The class holds only constants
 * and keeps no mutable state.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using TalsaTix.SalesForce.Api.Client.Core.Dtos;
using TalsaTix.SalesForce.Api.Client.Core.Models;

namespace TalsaTix.SalesForce.Api.Client.Core.Utils
{
	internal static class ModelDtoExtensions
	{
		/// <summary>
		/// Stamped onto both the full and the basic authorisation model, whatever the token
		/// response says.
		/// </summary>
		private const string ApiVersion = "v43.0";
		/// <summary>
		/// Attachments whose body length, read through ToLong, is this value or less are treated as
		/// carrying no image.
		/// </summary>
		private const long MaxNotImageLength = 5L;
		/// <summary>
		/// Written in front of the signer's name when a signature is saved, and stripped again when
		/// it is read back.
		/// </summary>
		private const string SignedByPrefix = "Signed by : ";
		/// <summary>
		/// Exception message raised by ToMobileDeviceModel when the list does not hold exactly one
		/// parent unit.
		/// </summary>
		private const string NoMainUnitFound = "No valid main mobile unit found for this work order";

		/// <summary>
		/// Copies the token response field for field. The caller's instanceUrl is used only when
		/// the response's own instance URL is null, empty or whitespace.
		/// </summary>
		internal static ModelAuthorisation ToModel(this DtoRespAuth dto, string username, string instanceUrl)
		{
			ModelAuthorisation model = new ModelAuthorisation {
				Id = dto.Id, UserId = dto.UserId, TechnicianId = dto.ContactId, AuthToken = dto.AccessToken, InstanceUrl = dto.InstanceUrl, 
				TokenType = dto.TokenType, IssuedAt = dto.IssuedAt, Signature = dto.Signature, Username = username, ApiVersion = ApiVersion
			};

			if(string.IsNullOrWhiteSpace(model.InstanceUrl)) {
				model.InstanceUrl = instanceUrl;
			}

			return model;
		}

		/// <summary>
		/// Same mapping and instance URL fallback as ToModel, but without token type, issue time
		/// and signature.
		/// </summary>
		internal static ModelBasicAuthorisation ToBasicModel(this DtoRespAuth dto, string username, string instanceUrl)
		{
			ModelBasicAuthorisation model = new ModelBasicAuthorisation {
				Id = dto.Id, UserId = dto.UserId, TechnicianId = dto.ContactId, Username = username, AuthToken = dto.AccessToken, 
				InstanceUrl = dto.InstanceUrl, ApiVersion = ApiVersion
			};

			if(string.IsNullOrWhiteSpace(model.InstanceUrl)) {
				model.InstanceUrl = instanceUrl;
			}

			return model;
		}

		/// <summary>
		/// user must be non-null, because its ToModel reads its fields directly with no null check.
		/// </summary>
		internal static ModelFullAuthorisation ToFullModel(this DtoRespAuth dto, DtoSystemUser user, string username, string instanceUrl)
		{
			return new ModelFullAuthorisation {
				Auth = dto.ToModel(username, instanceUrl), User = user.ToModel()
			};
		}

		internal static ModelSystemUser ToModel(this DtoSystemUser dto)
		{
			return new ModelSystemUser {
				Id = dto.Id, UserId = dto.UserId, Username = dto.Username, NickName = dto.NickName, DisplayName = dto.DisplayName, Email = dto.Email, FirstName = dto.FirstName, 
				LastName = dto.LastName, AddressCity = dto.AddressCity, AddressState = dto.AddressState, AddressCountry = dto.AddressCountry, MobilePhone = dto.MobilePhone, 
				Active = dto.Active, UserType = dto.UserType, Language = dto.Language, Locale = dto.Locale, UtcOffset = dto.UtcOffset
			};
		}

		internal static ModelUserProfile ToModel(this DtoUserProfile dto)
		{
			ModelUserProfile profile = new ModelUserProfile {
				Id = dto.Id, UserName = dto.UserName, ContactId = dto.ContactId, Roles = new List<long>()
			};

			// Roles arrives as one semicolon-separated string of numeric ids, so "3;7" gives [3,
			// 7]. A null string leaves Roles as an empty list. Convert.ToInt64 throws
			// FormatException on any non-numeric segment, including an empty one.
			string[] roles = dto.Roles?.Split(';');

			if(roles == null) {
				return profile;
			}

			foreach (string role in roles) {
				profile.Roles.Add(Convert.ToInt64(role));
			}

			return profile;
		}

		/// <summary>
		/// FitmentDateTime is first set from FitmentDate alone and then replaced below by the
		/// combined date and time text.
		/// </summary>
		internal static ModelWorkOrder ToModel(this DtoWorkOrder dto, string instanceUrl)
		{
			ModelWorkOrder model = new ModelWorkOrder {
				Id = dto.Id, TechnicianId = dto.TechnicianId, OwnerId = dto.OwnerId, IsAccepted = dto.IsAccepted, AccountName = dto.AccountName, AccountId = dto.AccountId, FitmentCenterId = dto.FitmentCenterId, 
				WorkOrderNumber = dto.WorkOrderNumber, Subject = dto.Subject, Status = dto.Status, StatusEnum = DtoWorkOrderStatus.GetStatusEnum(dto.Status), Priority = dto.Priority, Description = dto.Description, 
				ContactName = dto.ContactName, ContactPhone = dto.ContactPhone, Address = dto.Address, FitmentPartner = dto.FitmentPartner, FitmentDateTime = dto.FitmentDate, EnvironmentKey = dto.EnvironmentKey, 
				AssetId = dto.PriraTorAssetId.ToLong(), OrganisationId = dto.PriraTorOrgId.ToLong(), DeviceSerial = dto.DeviceSerial, ConfigurationGroup = dto.ConfigurationGroup, 
				ConfigurationStatus = dto.ConfigurationStatus, MobileDeviceType = dto.MobileDeviceType, AdditionalMobileDevice = dto.AdditionalMobileDevice, PriceBook2Id = dto.PriceBook2Id, 
				CurrencyIsoCode = dto.CurrencyIsoCode
			};

			// Joins date and time with a space. For example, date "D" with a null time gives "D ",
			// which the Trim below turns into "D".
			string fitmentDateTime = $"{dto.FitmentDate} {dto.FitmentTime}";

			// When both parts are null or blank, the joined text is only spaces and becomes an
			// empty string.
			if (string.IsNullOrWhiteSpace(fitmentDateTime)) {
				fitmentDateTime = "";
			}

			fitmentDateTime = fitmentDateTime.Trim();

			model.FitmentDateTime = fitmentDateTime;

			return model;
		}

		/// <summary>
		/// IsMyWorkOrder is true only when TechnicianId is non-blank, equals technicianId by
		/// case-sensitive ordinal comparison, and the order is accepted. An assigned but unaccepted
		/// order therefore counts as not mine.
		/// </summary>
		internal static ModelWorkOrderBasic ToModel(this DtoWorkOrderBasic dto, string technicianId, string instanceUrl)
		{
			ModelWorkOrderBasic model = new ModelWorkOrderBasic {
				Id = dto.Id, WorkOrderNo = dto.WorkOrderNumber, AccountName = dto.AccountName, Subject = dto.Subject, Status = dto.Status, StatusEnum = DtoWorkOrderStatus.GetStatusEnum(dto.Status), 
				Region = dto.SitePhysicalCity, FitmentPartner = dto.FitmentPartner, FitmentDateTime = dto.FitmentDate, AssetId = dto.PriraTorAssetId.ToLong(), 
				OrganisationId = dto.PriraTorOrgId.ToLong(), EnvironmentKey = dto.EnvironmentKey, TechnicianId = dto.TechnicianId, OwnerId = dto.OwnerId, 
				IsAccepted = dto.IsAccepted, IsMyWorkOrder = (!string.IsNullOrWhiteSpace(dto.TechnicianId)) && dto.TechnicianId.Equals(technicianId) && dto.IsAccepted
			};

			// Combines and trims fitment date and time the same way as the full work order
			// mapping.
			string fitmentDateTime = $"{dto.FitmentDate} {dto.FitmentTime}";

			if (string.IsNullOrWhiteSpace(fitmentDateTime)) {
				fitmentDateTime = "";
			}

			fitmentDateTime = fitmentDateTime.Trim();

			model.FitmentDateTime = fitmentDateTime;

			return model;
		}

		internal static ModelWorkOrderStatus ToModel(this DtoWorkOrderStatus dto)
		{
			return new ModelWorkOrderStatus {
				Id = dto.Id, Status = dto.Status
			};
		}

		/// <summary>
		/// Rebuilds the DTO through its two-argument constructor from the id and status text.
		/// </summary>
		internal static DtoWorkOrderStatus ToDto(this ModelWorkOrderStatus model)
		{
			return new DtoWorkOrderStatus(model.Id, model.Status);
		}

		/// <summary>
		/// Each element is mapped with the same technicianId, so IsMyWorkOrder is judged against
		/// one caller for the whole list.
		/// </summary>
		internal static List<ModelWorkOrderBasic> ToModel(this List<DtoWorkOrderBasic> dtos, string technicianId, string instanceUrl)
		{
			List<ModelWorkOrderBasic> modelList = new List<ModelWorkOrderBasic>();

			if(dtos == null || dtos.Count == 0) {
				return modelList;
			}

			foreach (DtoWorkOrderBasic dto in dtos) {
				modelList.Add(dto.ToModel(technicianId, instanceUrl));
			}

			return modelList;
		}

		internal static ModelResponse ToModel(this DtoRespSuccess dto)
		{
			return new ModelResponse {
				Id = dto.Id, IsSuccessful = dto.IsSuccessful, Errors = dto.Errors
			};
		}

		/// <summary>
		/// HasImage starts true and ImageDataUrl holds the raw body. Both are cleared when the
		/// parsed BodyLength is at most MaxNotImageLength, so a length of 5 yields no image and 6
		/// keeps it.
		/// </summary>
		internal static ModelInspectionSectionNote ToSectionNoteModel(this DtoAttachment dto, int nextOrder = 1)
		{
			ModelInspectionSectionNote model = new ModelInspectionSectionNote {
				Id = dto.Id, SectionId = dto.ParentId, Order = nextOrder, ImageDataUrl = dto.Body, Description = dto.Description, ImageType = dto.ImageType, HasImage = true
			};

			long length = dto.BodyLength.ToLong();

			if (length <= MaxNotImageLength) {
				model.ImageDataUrl = null;
				model.HasImage = false;
			}

			return model;
		}

		internal static List<ModelInspectionSectionNote> ToModel(this List<DtoAttachment> dtos)
		{
			List<ModelInspectionSectionNote> modelList = new List<ModelInspectionSectionNote>();

			if(dtos == null || dtos.Count == 0) {
				return modelList;
			}

			// Order numbers start at 1 and follow list position, so the third attachment gets
			// Order 3.
			int nextIndex = 1;

			foreach(var dto in dtos) {
				modelList.Add(dto.ToSectionNoteModel(nextIndex));
				nextIndex++;
			}

			return modelList;
		}

		/// <summary>
		/// The name is "InspectionNote_" plus the order padded to two digits, so Order 3 gives
		/// "InspectionNote_03", and the lower-cased ImageType name is then added as the extension.
		/// </summary>
		internal static DtoAttachment ToDto(this ModelInspectionSectionNote model)
		{
			DtoAttachment dto = new DtoAttachment {
				Id = model.Id, ParentId = model.SectionId, Name = $"InspectionNote_{model.Order:D2}", Description = model.Description, Body = model.ImageData.ToBase64String()
			};

			string imageType = model.ImageType.ToString().ToLower();

			// An empty body is replaced with the embedded placeholder image. The out parameter
			// overwrites imageType, so the extension added below matches the placeholder rather
			// than the model's type. That is why this step must run before the extension check.
			if (string.IsNullOrWhiteSpace(dto.Body)) {
				dto.Body = HelperUtils.GetEmbeddedNoImageBase64(out imageType);
			}

			// The name is lower-cased before the check, so an existing extension in any letter
			// case is not appended twice.
			if (!dto.Name.ToLower().EndsWith($".{imageType}")) {
				dto.Name += "." + imageType;
			}

			return dto;
		}

		/// <summary>
		/// Only PreInspection gets the "PreInspection Signature" name. Every other inspection type
		/// is saved as "PostInspection Signature".
		/// </summary>
		internal static DtoAttachment ToAttachmentDto(this ModelInspectionSignature model)
		{
			string fileName = "PostInspection Signature";

			if (model.InspectionType == SalesForceEnums.InspectionType.PreInspection) {
				fileName = "PreInspection Signature";
			}

			// The prefix already ends in a space and the template adds another, so signer "Ann"
			// becomes "Signed by :  Ann". ToSignatureModel relies on Trim to remove that extra
			// space.
			DtoAttachment dto = new DtoAttachment {
				Id = model.Id, ParentId = model.WorkOrderId, Name = fileName,
				Description = $"{SignedByPrefix} {model.SignedBy}", Body = model.ImageData.ToBase64String()
			};

			string imageType = model.ImageType.ToString().ToLower();

			if (!dto.Name.ToLower().EndsWith($".{imageType}")) {
				dto.Name += "." + imageType;
			}

			return dto;
		}

		/// <summary>
		/// For the example above, Replace leaves " Ann" and Trim gives "Ann". A description without
		/// the prefix is kept as is, only trimmed.
		/// </summary>
		internal static ModelInspectionSignature ToSignatureModel(this DtoAttachment dto)
		{
			ModelInspectionSignature model = new ModelInspectionSignature {
				Id = dto.Id, WorkOrderId = dto.ParentId, ImageDataUrl = dto.Body, ImageType = dto.ImageType, SignedBy = dto.Description
			};

			if (!string.IsNullOrWhiteSpace(model.SignedBy)) {
				model.SignedBy = model.SignedBy.Replace(SignedByPrefix, "").Trim();
			}

			return model;
		}

		/// <summary>
		/// Takes Id, ParentId and the generated Name from ToDto. Body is rebuilt straight from
		/// ImageData, so the placeholder substitution in ToDto affects only the name's extension,
		/// not this body. ImageData is also carried across.
		/// </summary>
		internal static DtoAttachment ToAttachment(this ModelInspectionSectionNote model)
		{
			DtoAttachment dto = model.ToDto();

			return new DtoAttachment {
				Id = dto.Id, ParentId = dto.ParentId, Name = dto.Name, Description = model.Description, Body = model.ImageData.ToBase64String(), ImageData = model.ImageData
			};
		}

		internal static ModelCaseAccountAndFitmentId ToModel(this DtoRespCaseAccountAndFitmentId dto)
		{
			return new ModelCaseAccountAndFitmentId {
				Id = dto.Id, AccountId = dto.AccountId, FitmentCenterId = dto.FitmentCenterId
			};
		}

		/// <summary>
		/// Inspection type, section type and status are decoded by the DTO's own getter methods,
		/// not copied from raw fields.
		/// </summary>
		internal static ModelInspectionSection ToModel(this DtoInspection dto)
		{
			return new ModelInspectionSection {
				Id = dto.Id, WorkOrderId = dto.WorkOrderId, InspectionType = dto.GetInspectionType(), SectionType = dto.GetSectionType(), SectionStatus = dto.GetSectionStatus()
			};
		}

		/// <summary>
		/// Null or empty input still produces the four default sections, each with a null Id, the
		/// given work order id and inspection type, and status None.
		/// </summary>
		internal static List<ModelInspectionSection> ToModel(this List<DtoInspection> dtos, SalesForceEnums.InspectionType insType, string workOrderId)
		{
			List<ModelInspectionSection> modelList = new List<ModelInspectionSection>();

			if(dtos == null || dtos.Count == 0) {
				dtos = new List<DtoInspection>();
			}

			foreach (DtoInspection dto in dtos) {
				modelList.Add(dto.ToModel());
			}

			return CreateDefaultList(modelList, insType, workOrderId);
		}

		/// <summary>
		/// Name and Description are built from the enum names, so an Interior section marked Passed
		/// becomes "Interior Inspection" and "Interior Inspection Passed". The typed fields are
		/// then written through the DTO setters.
		/// </summary>
		internal static DtoInspection ToDto(this ModelInspectionSection model)
		{
			DtoInspection dto = new DtoInspection {
				Id = model.Id, WorkOrderId = model.WorkOrderId, Name = $"{model.SectionType} Inspection", Description = $"{model.SectionType} Inspection {model.SectionStatus}"
			};

			dto.SetInspectionType(model.InspectionType);
			dto.SetSectionType(model.SectionType);
			dto.SetSectionStatus(model.SectionStatus);

			return dto;
		}

		/// <summary>
		/// A signature is stored as an inspection row with section type Signature and status
		/// Passed. The signer's name goes in Name.
		/// </summary>
		internal static DtoInspection ToInspectionDto(this ModelInspectionSignature model)
		{
			DtoInspection dto = new DtoInspection {
				Id = model.Id, WorkOrderId = model.WorkOrderId, Name = model.SignedBy, Description = $"{model.InspectionType} Signature"
			};

			dto.SetInspectionType(model.InspectionType);
			dto.SetSectionType(SalesForceEnums.InspectionSectionType.Signature);
			dto.SetSectionStatus(SalesForceEnums.InspectionSectionStatus.Passed);

			return dto;
		}

		/// <summary>
		/// Completion is also stored as a Signature-type row under PostInspection. IsComplete
		/// selects Passed or Failed, and ToCompletionStatusModel reads the row back.
		/// </summary>
		internal static DtoInspection ToInspectionDto(this ModelWorkOrderCompletionStatus model)
		{
			DtoInspection dto = new DtoInspection {
				Id = model.Id, WorkOrderId = model.WorkOrderId, Name = "Completion Status", Description = model.Description
			};

			dto.SetInspectionType(SalesForceEnums.InspectionType.PostInspection);
			dto.SetSectionType(SalesForceEnums.InspectionSectionType.Signature);
			dto.SetSectionStatus(model.IsComplete ? SalesForceEnums.InspectionSectionStatus.Passed : SalesForceEnums.InspectionSectionStatus.Failed);

			return dto;
		}

		/// <summary>
		/// Once IsComplete is true the description is dropped, so only an incomplete work order
		/// keeps its description text.
		/// </summary>
		internal static ModelWorkOrderCompletionStatus ToCompletionStatusModel(this DtoInspection dto)
		{
			ModelWorkOrderCompletionStatus model = new ModelWorkOrderCompletionStatus {
				Id = dto.Id, WorkOrderId = dto.WorkOrderId, Description = dto.Description, IsComplete = dto.IsComplete
			};

			if (model.IsComplete) {
				model.Description = null;
			}

			return model;
		}

		/// <summary>
		/// Mutates and returns the given list. Sections already present keep their order, and a
		/// placeholder is appended for each default type not yet there. For example, input holding
		/// only Exterior becomes Exterior, Interior, Dashboard, Other. Section types outside the
		/// defaults are kept unchanged.
		/// </summary>
		private static List<ModelInspectionSection> CreateDefaultList(List<ModelInspectionSection> currentList, SalesForceEnums.InspectionType insType, string workOrderId)
		{
			if (currentList is null) {
				currentList = new List<ModelInspectionSection>();
			}

			List<SalesForceEnums.InspectionSectionType> defaultSectionList = new List<SalesForceEnums.InspectionSectionType> {
				SalesForceEnums.InspectionSectionType.Interior,
				SalesForceEnums.InspectionSectionType.Exterior,
				SalesForceEnums.InspectionSectionType.Dashboard,
				SalesForceEnums.InspectionSectionType.Other
			};

			foreach (SalesForceEnums.InspectionSectionType type in defaultSectionList) {

				// Matching is by section type only, so one existing section of a type suppresses
				// its placeholder whatever its inspection type.
				if(currentList.FirstOrDefault(c => c.SectionType == type) != null) {
					continue;
				}

				currentList.Add(new ModelInspectionSection {
					Id = null, 
					WorkOrderId = workOrderId, 
					InspectionType = insType, 
					SectionType = type, 
					SectionStatus = SalesForceEnums.InspectionSectionStatus.None
				});
			}

			return currentList;
		}

		internal static List<DtoInspection> ToDto(this List<ModelInspectionSection> models)
		{
			List<DtoInspection> dtos = new List<DtoInspection>();

			if(models == null || models.Count == 0) {
				return dtos;
			}

			foreach(var model in models) {
				dtos.Add(model.ToDto());
			}

			return dtos;
		}

		/// <summary>
		/// The DTO's Name is taken as the asset's serial number. A null DTO yields null, which the
		/// list overload then drops.
		/// </summary>
		internal static ModelInventoryAsset ToModel(this DtoInventoryAsset dto)
		{
			if(dto == null) {
				return null;
			}

			return new ModelInventoryAsset {
				Id = dto.Id, SerialNumber = dto.Name, ProductName = dto.ProductName, AccountId = dto.AccountId, IsActive = dto.IsActive
			};
		}

		internal static List<ModelInventoryAsset> ToModel(this List<DtoInventoryAsset> dtos)
		{
			List<ModelInventoryAsset> modelList = new List<ModelInventoryAsset>();

			if(dtos == null || dtos.Count == 0) {
				return modelList;
			}

			foreach (DtoInventoryAsset dto in dtos) {
				var model = dto.ToModel();
				if(model != null) {
					modelList.Add(model);
				}
			}

			return modelList;
		}

		/// <summary>
		/// The parent unit is the single entry with a non-null Device and a blank ServiceContract.
		/// Zero such entries or two or more throw with NoMainUnitFound.
		/// </summary>
		internal static ModelInventoryMobileDevice ToMobileDeviceModel(this List<DtoInventoryMobileDevice> dtoList)
		{
			if(dtoList == null || dtoList.Count == 0) {
				return null;
			}

			List<DtoInventoryMobileDevice> parents = dtoList.Where(e => e.Device != null && string.IsNullOrWhiteSpace(e.Device.ServiceContract)).ToList();

			if(parents.Count != 1) {
				throw new Exception(NoMainUnitFound);
			}

			DtoInventoryMobileDevice parentUnit = parents[0];

			if(parentUnit == null) {
				var tList = dtoList.Where(e => e.Device != null && !string.IsNullOrWhiteSpace(e.Device.DeviceId)).ToList();
				
				if(tList.Count != 1) {
					throw new Exception(NoMainUnitFound);
				}

				parentUnit = tList[0];
			}

			string parentUnitId = null;

			if(parentUnit != null) {
				parentUnitId = parentUnit.Id;
			}

			// Children are all entries whose Id differs from the parent's Id. They include entries
			// with a null Device and entries not linked to the parent's device, while any entry
			// sharing the parent's Id is left out.
			List<DtoInventoryMobileDevice> childrenUnits = dtoList.Where(c => c.Id != parentUnitId).ToList();

			if(parentUnit == null && childrenUnits.Count == 0) {
				return null;
			}

			if(parentUnit == null) {
				parentUnit = new DtoInventoryMobileDevice();
			}

			ModelInventoryMobileDevice model = new ModelInventoryMobileDevice {
				Id = parentUnit.Id, ProductId = parentUnit.BundledProductId, Name = parentUnit.ItemName, ProductName = parentUnit.ProductName, PricingType = parentUnit.PricingType,
				DeviceId = parentUnit.DeviceId, SerialNumber = parentUnit.SerialNumber, AssetId = parentUnit.AssetId, ImeiNumber = parentUnit.ImeiNumber, QuantityString = parentUnit.Quantity,
				Quantity = parentUnit.Quantity.ToInt()
			};

			if(model.ItemList == null) {
				model.ItemList = new List<ModelInventoryItem>();
			}

			foreach (var dtoItem in childrenUnits) {
				var modelItem = dtoItem.ToInventoryItemModel();
				if(modelItem != null) {
					model.ItemList.Add(modelItem);
				}
			}

			// Child items are sorted by Name, so the output order does not depend on the order the
			// service returned them in.
			if(model.ItemList.Count > 0) {
				model.ItemList = model.ItemList.OrderBy(c => c.Name).ToList();
			}

			return model;
		}

		/// <summary>
		/// Copies one device entry into a peripheral without items. A null DTO gives null.
		/// </summary>
		internal static ModelInventoryPeripheral ToPeripheralModel(this DtoInventoryMobileDevice dto)
		{
			if(dto == null) {
				return null;
			}

			return new ModelInventoryPeripheral {
				Id = dto.Id, ProductId = dto.BundledProductId, Name = dto.ItemName, ProductName = dto.ProductName, PricingType = dto.PricingType,
				DeviceId = dto.DeviceId, QuantityString = dto.Quantity, Quantity = dto.Quantity.ToInt(), SerialNumber = dto.SerialNumber, AssetId = dto.AssetId, ImeiNumber = dto.ImeiNumber
			};
		}

		/// <summary>
		/// Every entry with a non-null Device and a blank ServiceContract becomes a peripheral. If
		/// there are none, entries with a non-blank DeviceId are used as parents instead.
		/// </summary>
		internal static List<ModelInventoryPeripheral> ToPeripheralModel(this List<DtoInventoryMobileDevice> dtoList)
		{
			List<ModelInventoryPeripheral> modelList = new List<ModelInventoryPeripheral>();

			if(dtoList == null || dtoList.Count == 0) {
				return modelList;
			}

			//Parent first
			var parents = dtoList.Where(e => e.Device != null && string.IsNullOrWhiteSpace(e.Device.ServiceContract)).ToList();

			if(parents == null || parents.Count == 0) {
				parents = dtoList.Where(e => e.Device != null && !string.IsNullOrWhiteSpace(e.Device.DeviceId)).ToList();
			}

			if(parents.Count == 0 && parents.Count == 0) {
				return modelList;
			}

			foreach (var parentUnit in parents) {
				var model = parentUnit.ToPeripheralModel();
				if(model != null) {
					if(model.ItemList == null) {
						model.ItemList = new List<ModelInventoryItem>();
					}
					// A child belongs to a parent when its ServiceContract equals the parent's
					// Device.DeviceId. For example, parent A with device id "A1" collects every
					// entry whose ServiceContract is "A1", and these items are then sorted by
					// Name.
					var childrenUnits = dtoList.Where(e => e.Device != null && !string.IsNullOrWhiteSpace(e.Device.ServiceContract) && e.Device.ServiceContract == parentUnit.Device.DeviceId).ToList();
					foreach (var dtoItem in childrenUnits) {
						var modelItem = dtoItem.ToInventoryItemModel();
						if(modelItem != null) {
							model.ItemList.Add(modelItem);
						}
					}

					if(model.ItemList.Count > 0) {
						model.ItemList = model.ItemList.OrderBy(c => c.Name).ToList();
					}

					modelList.Add(model);
				}
			}

			return modelList;
		}

		/// <summary>
		/// Returns the item names of entries linked to the main unit, which is the entry whose Id
		/// matches caseProductId through IsEqualTo.
		/// </summary>
		internal static List<string> ToInventoryAvailableItems(this List<DtoInventoryMobileDevice> dtoList, string caseProductId)
		{
			List<string> availableItemsName = new List<string>();

			if(dtoList == null || dtoList.Count == 0) {
				return availableItemsName;
			}
			
			//Get main unit first
			var mainUnit = dtoList.Where(e => e.Id.IsEqualTo(caseProductId)).FirstOrDefault();
			
			// When no main unit is found the comparison value is null, and since a blank
			// ServiceContract is excluded first, nothing matches and the list is empty.
			var items = dtoList.Where(e => e.Device != null && !string.IsNullOrWhiteSpace(e.Device.ServiceContract) 
			                          && e.Device.ServiceContract == mainUnit?.Device.DeviceId).ToList();

			return items.Select(c => c.ItemName).ToList();
		}

		/// <summary>
		/// A blank ProductId, DeviceId or AssetId falls back to the entry's Id, so these three
		/// fields are non-blank whenever Id is.
		/// </summary>
		internal static ModelInventoryItem ToInventoryItemModel(this DtoInventoryMobileDevice dto)
		{
			ModelInventoryItem model = new ModelInventoryItem {
				Id = dto.Id, ProductId = dto.BundledProductId, Name = dto.ItemName, ProductName = dto.ProductName, PricingType = dto.PricingType,
				DeviceId = dto.DeviceId, QuantityString = dto.Quantity, Quantity = dto.Quantity.ToInt(), SerialNumber = dto.SerialNumber, AssetId = dto.AssetId, ImeiNumber = dto.ImeiNumber
			};

			if(string.IsNullOrWhiteSpace(model.ProductId)) {
				model.ProductId = model.Id;
			}

			if(string.IsNullOrWhiteSpace(model.DeviceId)) {
				model.DeviceId = model.Id;
			}

			if(string.IsNullOrWhiteSpace(model.AssetId)) {
				model.AssetId = model.Id;
			}

			return model;
		}

		internal static List<ModelInventoryItem> ToInventoryItemModel(this List<DtoInventoryMobileDevice> dtos)
		{
			List<ModelInventoryItem> modelList = new List<ModelInventoryItem>();

			if(dtos == null || dtos.Count == 0) {
				return modelList;
			}

			foreach (var dtoItem in dtos) {
				var modelItem = dtoItem.ToInventoryItemModel();
				if(modelItem != null) {
					modelList.Add(modelItem);
				}
			}
			
			return modelList;
		}

		/// <summary>
		/// Price-book entries carry only an id, a product id and a name, so the device-specific
		/// fields stay unset.
		/// </summary>
		internal static ModelInventoryItem ToInventoryItemModel(this DtoPriceBookEntry dto)
		{
			ModelInventoryItem model = new ModelInventoryItem {
				Id = dto.Id, ProductId = dto.Product2Id, Name = dto.ProductName
			};

			return model;
		}

		/// <summary>
		/// Skips any entry whose Name or ProductName exactly matches an excluded name, and any
		/// entry whose Id was already added, so the first occurrence of an Id wins. A null
		/// exclusion list counts as empty.
		/// </summary>
		internal static List<ModelInventoryItem> ToInventoryItemModel(this List<DtoPriceBookEntry> dtos, List<string> excludedItemNames)
		{
			if(excludedItemNames == null) {
				excludedItemNames = new List<string>();
			}

			List<ModelInventoryItem> modelList = new List<ModelInventoryItem>();

			if(dtos == null || dtos.Count == 0) {
				return modelList;
			}

			var idList = dtos.Select(e => e.Id).ToList().Distinct();

			//Now Parse
			foreach (var dtoItem in dtos.Where(e => idList.Contains(e.Id)).ToList()) {
				var modelItem = dtoItem.ToInventoryItemModel();
				if(modelItem != null) {
					// The comparison is case-sensitive and exact. A match sets itemName, and the
					// entry is then skipped.
					string itemName = excludedItemNames.FirstOrDefault(c => c == modelItem.Name || c == modelItem.ProductName);

					if(string.IsNullOrWhiteSpace(itemName)) {
						// itemName is reused as a marker: it takes the Id of an already added item
						// with the same Id, which blocks the duplicate below.
						itemName = modelList.Where(c => c.Id == modelItem.Id).Select(c => c.Id).FirstOrDefault();
					}
					
					if(itemName == null) {
						modelList.Add(modelItem);
					}
				}
			}
			
			return modelList;
		}
	}
}

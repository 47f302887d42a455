/*
 * Public enums of the client, nested in one class so callers write SalesForceEnums.ErrorType and
 * the like. No member has an explicit value, so every enum numbers its members from 0 in
 * declaration order and its first member is the default; inserting or moving a member renumbers
 * those after it, which matters wherever the integer is stored or serialised.
 * SalesForceCredentials reads EnvironmentType and HelperUtils.ToImageType reads ImageType.
 */
#region


#endregion

namespace TalsaTix.SalesForce.Api.Client.Core.Utils
{
    public class SalesForceEnums
    {
        /// <summary>
        /// The names are single plain words, so ToString().ToLower() gives page, popup, touch and
        /// mobile for callers that need lower-case text.
        /// </summary>
        public enum AuthDeviceType
        {
            Page,
            Popup,
            Touch,
            Mobile
        }

        /// <summary>
        /// Code is 0 and Token is 1; a cast from any other integer still compiles and runs but
        /// names neither member.
        /// </summary>
        public enum AuthResponseType
        {
            Code,
            Token
        }

        /// <summary>
        /// SalesForceCredentials has credential sets for Development, UatTesting and Production
        /// only; Integration has none there, so GetSalesForceTestCredentials throws for it, and
        /// GetEnvironment never returns it.
        /// </summary>
        public enum EnvironmentType
        {
            Development,
            UatTesting,
            Integration,
            Production
        }

        /// <summary>
        /// Unknown is first, so an ErrorType that was never assigned already holds the fallback its
        /// inline comment describes. The source comments below only group members for reading; the
        /// numbering runs on across the groups without a gap.
        /// </summary>
        public enum ErrorType
        {
            // Generic
            Unknown, // We'll use this if a specific error code can't be matched.
            /// <summary>
            /// This group takes the numbers 1 to 16, so ApiCurrentlyDisabled, first of the next
            /// group, is 17.
            /// </summary>
            InvalidClient,
            UnsupportedGrantType,
            InvalidGrant,
            AuthenticationFailure,
            InvalidPassword,
            ClientIdentifierInvalid,
            NotFound,
            MalformedQuery,
            FieldCustomValidationException,
            InvalidFieldForInsertUpdate,
            InvalidClientId,
            InvalidField,
            RequiredFieldMissing,
            StringTooLong,
            EntityIsDeleted,
            FieldIntegrityException,

            // https://developer.salesforce.com/docs/atlas.en-us.api.meta/api/sforce_api_calls_concepts_core_data_objects.htm
            // http://www.salesforce.com/us/developer/docs/api/Content/errorcodes.htm
            ApiCurrentlyDisabled,
            ApiDisabledForOrg,
            CantAddStandardPortalUserToTerritory,
            CircularObjectGraph,
            ClientNotAccessibleForUser,
            ClientRequiredUpdateForUser,
            DeleteRequiredOnCascade,
            DuplicateCommNickname,
            EmailBatchSizeLimitExceeded,
            EmailToCaseInvalidRouting,
            EmailToCaseLimitExceeded,
            EmailToCaseNotEnabled,
            ExceededIdLimit,
            ExceededLeadConvertLimit,
            ExceededMaxSizeRequest,
            ExceededMaxTypesLimit,
            ExceededQuota,
            FunctionalityNotEnabled,
            InactiveOwnerOrUser,
            InactivePortal,
            InsufficientAccess,
            InvalidAssignmentRule,
            InvalidBatchSize,
            InvalidCrossReferenceKey,
            InvalidFilterLanguage,
            InvalidFilterValue,
            InvalidIdField,
            InvalidGoogleDocsUrl,
            InvalidLocator,
            InvalidLogin,
            InvalidNewPassword,
            InvalidOperation,
            InvalidOperationWithExpiredPassword,
            InvalidQueryFilterOperator,
            InvalidQueryLocator,
            InvalidQueryScope,
            InvalidReplicationDate,
            InvalidSetupOwner,
            InvalidSearch,
            InvalidSearchScope,
            InvalidSessionId,
            InvalidSoapHeader,
            InvalidSsoGatewayUrl,
            InvalidType,
            InvalidTypeForOperation,
            LimitExceeded,
            LoginDuringRestrictedDomain,
            LoginDUringRestrictedTime,
            MalformedId,
            MalformedSearch,
            MissingArgument,
            MixedDmlOperation,
            NotModified,
            NoSoftphoneLayout,
            NumberOutsideValidRange,
            OperationTooLarge,
            OrgLocked,
            OrgNotOwnedByInstance,
            PasswordLockout,
            PortalNoAccess,
            QueryTimeout,
            QueryTooComplicated,
            RequestLimitExceeded,
            RequestRunningTooLong,
            ServerUnavailable,
            SsoServiceDown,
            TooManyApexRequests,
            TrialExpired,
            UnsupportedApiVersion,
            UnsupportedClient,

            // https://developer.salesforce.com/docs/atlas.en-us.api.meta/api/sforce_api_concepts_error_code_customer_facing.htm    
            AllOrNoneOperationRolledBack,
            AlreadyInProcess,
            AssigneeTypeRequired,
            BadCustomEntityParentDomain,
            BccNotAllowedIfBccComplianceEnabled,
            BccSelfNotAllowedIfBccComplianceEnabled,
            CannotCascadeProductActive,
            CannotChangeFileTypeOfApexReferencedField,
            CannotCreateAnotherManagedPackage,
            CannotDeactivateDivision,
            CannotDeleteLastDatedConversionRate,
            CannotDeleteManagedObject,
            CannotDisableLastAdmin,
            CannotEnableIpRestrictedRequests,
            CannotInsertUpdateActivateEntity,
            CannotModifyManagedObject,
            CannotRenameApexReferencedField,
            CannotRenameApexReferencedObject,
            CannotReparentRecord,
            CannotResolveName,
            CannotUpdateConvertedLead,
            CannotDisableCorpCurrency,
            CanntUnsetCorpCurrency,
            ChildShareFailsParent,
            CircularDependency,
            CommunityNotAccessible,
            CustomClobFieldLimitExceeded,
            CustomEntityOrFieldLimit,
            CustomFieldIndexLimitExceeded,
            CustomIndexExists,
            CustomLinkLimitExceeded,
            CustomTabLimitExceeded,
            DeleteFailed,
            DependencyExists,
            DuplicateCaseSolution,
            DuplicateCustomEntityDefinition,
            DuplicateCustomTabMotif,
            DuplicateDeveloperName,
            DuplicatesDetected,
            DuplicateExternalId,
            DuplicateMasterLabel,
            DuplicateSenderDisplayName,
            DuplicateUsername,
            DuplicateValue,
            EmailAddressBounced,
            EmailNotProcessedDueToPriorError,
            EmailOptedOut,
            EmailTemplateFormulaError,
            EmailTemplateMergefieldAccessError,
            EmailTemplateMergefieldError,
            EmailTemplateMergaefieldValueError,
            EmailTemplateProcessingError,
            EmptyScontrolFileName,
            EntityFailedIflastmodifiedOnUpdate,
            EntityIsArchived,
            EnvironmentHubMembershipConflict,
            ErrorInMailer,
            FailedActivation,
            FieldFilterValidationException,
            FilteredLookupLimitExceeded,
            HtmlFileUploadNotAllowed,
            ImageTooLarge,
            InsertUpdateDeleteNotAllowedDuringMaintance,
            InsufficientAccessOnCrossReferenceEntity,
            InsufficientAccessOrReadonly,
            InvalidAccessLevel,
            InvalidArgumentType,
            InvalidAssigneeType,
            InvalidBatchOperation,
            InvalidContentType,
            InvalidCreditCardInfo,
            InvalidCrossReferenceTypeForField,
            InvalidCurrencyConvRate,
            InvalidCurrencyCorpRate,
            InvalidCurrencyIso,
            InvalidEmailAddress,
            InvalidEmptyKeyOwner,
            InvalidEventSubscription,
            InvalidFieldWhenUsingTemplate,
            InvalidFilterAction,
            InvalidInetAddress,
            InvalidLineItemCloneState,
            InvalidMasterOrTranslatedSolution,
            InvalidMessageIdReference,
            InvalidOperator,
            InvalidOrNullForRestrictedPicklist,
            InvalidPartnerNetworkStatus,
            InvalidPersonAccountOperation,
            InvalidReadOnlyUserDml,
            InvalidSaveAsActivityFlag,
            InvalidStatus,
            InvalidTypeOnFieldInRecord,
            IpRangeLimitExceeded,
            JigsawImportLimitExceeded,
            LicenseLimitExceeded,
            LightPortalUserException,
            LoginChallengeIssued,
            LoginChallengePending,
            LoginMustUseSecurityToken,
            ManagerNotDefined,
            MassmailRetryLimitExceeded,
            MaximumCcemailsExceeded,
            MaximumDashboardComponentsExceeded,
            MaximumHierarchyLevelsReached,
            MaximumSizeOfAttachment,
            MaximumSizeOfDocument,
            MaxActionsPerRuleExceeded,
            MaxActiveRulesExceeded,
            MaxApprovalStepsExceeded,
            MaxFormulasPerRuleExceeded,
            MaxRulesExceeded,
            MaxRuleEntriesExceeded,
            MaxTaskDescriptionExceeded,
            MaxTmRulesExceeded,
            MaxTmRuleItemsExceeded,
            MergeFailed,
            NonuniqueShippingAddress,
            NoApplicableProcess,
            NoAttachmentPermission,
            NoInactiveDivisonMembers,
            NoMassMailPermission,
            NumHistoryFieldsBySobjectExceeded,
            OpWithInvalidUserTypeException,
            OptedOutOfMassMail,
            PackageLicenseRequired,
            PortalUserAlreadyExistsForContact,
            PrivateContactOnAsset,
            RecordInUseByWorkflow,
            SelfRefenceFromTrigger,
            ShareNeededForChildOwner,
            SingleEmailLimitExceeded,
            StandardPriceNotDefined,
            StorageLimitExceeded,
            TabsetLimitExceeded,
            TemplateNotActive,
            TerritoryRealignInProcess,
            TextDataOutsideSupportedCharset,
            TooManyEnumValue,
            TransferRequiresRead,
            UnableToLockRow,
            UnavailableRecordTypeException,
            UndeleteFailed,
            UnknownException,
            UnspecifiedEmailAddress,
            UnsupportedApexTriggerOperation,
            UnverifiedSenderAddress,
            WeblinkSizeLimitExceeded,
            WrongControllerType,
            /// <summary>
            /// Sits before WeblinkUrlInvalid, which is therefore the last and highest-numbered
            /// member; appending new codes after it keeps every existing number, while inserting
            /// one here would shift it.
            /// </summary>
            NonJsonErrorResponse,
            WeblinkUrlInvalid
        }

        /// <summary>
        /// HelperUtils.ToImageType compares each member name, lower-cased, with a file extension,
        /// so these names double as extension spellings: a.jpg gives Jpg, a.jpeg gives Jpeg, a.tif
        /// gives Tif. Jpg, Jpeg, Jpe, Jif, Jfif and Jfi are distinct values, so code switching on
        /// JPEG-like images has to list all six. Renaming a member changes which extension it
        /// matches.
        /// </summary>
        public enum ImageType
        {
            Bmp,
            Gif,
            /// <summary>
            /// Matched by .jpg, which is also the extension GetEmbeddedNoImage reports.
            /// </summary>
            Jpg,
            /// <summary>
            /// Also the result of ToImageType for a blank name, an unmatched extension or an
            /// exception.
            /// </summary>
            Jpeg,
            Jpe,
            Jif,
            Jfif,
            Jfi,
            Png,
            Tiff,
            Tif
        }

        /// <summary>
        /// None is 0, so a status that was never set reads as None rather than Failed or Passed.
        /// </summary>
        public enum InspectionSectionStatus
        {
            None,
            Failed,
            Passed
        }

        /// <summary>
        /// Unknown is 0; All is an ordinary member, so Enum.GetValues over this type returns it
        /// alongside Interior, Exterior and the rest.
        /// </summary>
        public enum InspectionSectionType
        {
            Unknown,
            Interior,
            Exterior,
            Dashboard,
            Other,
            Signature,
            All
        }

        /// <summary>
        /// As with section types, Unknown is 0 and All is returned by Enum.GetValues together with
        /// PreInspection and PostInspection, so both the default and All are possible inputs
        /// wherever this type is taken.
        /// </summary>
        public enum InspectionType
        {
            Unknown,
            PreInspection,
            PostInspection,
            All
        }

        /// <summary>
        /// None is 0, so a field of this type that is never set reads as None.
        /// </summary>
        public enum ValidationType
        {
            None,
            SerialNumber,
            Quantity
        }

        /// <summary>
        /// Unknown is 0, so an unset status reads as Unknown. Relational operators compare the
        /// underlying numbers, so a test such as status &gt;= Completed depends on declaration
        /// order and would change if members were reordered.
        /// </summary>
        public enum WorkOrderStatus
        {
            Unknown,
            Accepted,
            InProgress,
            Reschedule,
            Completed,
            QcPending
        }
    }
}

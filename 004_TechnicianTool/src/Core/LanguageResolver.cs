/*
 * Holds user-facing text, each string looked up by a key through Localise.GetString, with a
 * built-in English fallback used when that lookup returns null. GetString is the one lookup path
 * for every member. Each public static string field calls it once, in declaration order, while the
 * type initialises. The four expression-bodied properties at the top call it on every read.
 * GetTheString serves callers that hold a member's name as a string: it finds the public field of
 * that name by reflection, then tries the name as a key before falling back to the field's stored
 * text.
 */
using System.Reflection;

namespace TechnicianTool.Core
{
    /// <summary>
    /// Static, so there are no instances, and every piece of state is one of the string fields
    /// below. The fields are public and not readonly, so any code can assign a new string to one.
    /// GetTheString then reads that assigned value as its fallback. GetString runs inside the
    /// type's static initialiser for each field. If one of those calls throws, the runtime reports
    /// it as a TypeInitializationException, and later uses of the class throw again.
    /// </summary>
    public static class LanguageResolver
    {
        /// <summary>
        /// Resolves text from a member name held as a string, in up to two steps. Example:
        /// GetTheString("NotConnected") finds the NotConnected field, whose value came from key
        /// BluetoothDeviceNotConnectedStatus or else from its fallback "Not Connected". It then
        /// asks Localise for key NotConnected and returns that entry if there is one; otherwise it
        /// returns the field's value. The name a caller passes must therefore be a field name, not
        /// a key.
        /// </summary>
        public static string GetTheString(string message)
        {
            // GetRuntimeField returns a public field matched by exact, case-sensitive name, or
            // null. Properties are not fields, so AppName, TestVersionMessage, TestVersionExpiry
            // and Expired are not found here and come back as their own names. A null name reaches
            // reflection's field lookup, which throws ArgumentNullException.
            var hey = typeof(LanguageResolver).GetRuntimeField(message);
            // An unmatched name is returned as typed: it is not tried as a key and does not turn
            // into null. Example: GetTheString("LoginNoServerSelectedError") passes a key used by
            // the LoginNoServer field, finds no field with that name, and returns the key string
            // itself.
            if (hey == null)
            {
                return message;
            }

            // GetValue takes null as its target because the field is static. The value read is
            // whatever the field holds now. Normally that is the text GetString produced during
            // type initialisation under the field's own key, which for some fields differs from
            // the field's name.
            var string1 = hey?.GetValue(null) as string;

            // The field's name is tried as a key first, and the field's stored text is used only
            // when that lookup returns null. For most fields the key and the name match, so this
            // repeats the startup lookup. It runs against Localise as it stands now rather than as
            // it stood when the fields were initialised, so it can return newer text than the
            // field holds.
            return GetString(message, string1);
        }

        /// <summary>
        /// Every member routes through this lookup. comment is the key handed to Localise.GetString
        /// and message is the fallback. When a caller leaves out message, a missing key yields null
        /// rather than the key. That differs from GetTheString, which returns the name when nothing
        /// matches.
        /// </summary>
        public static string GetString(string comment, string message = null)
        {
            // Only a null result counts as missing. Any other string Localise returns is passed
            // through unchanged, and the fallback is ignored.
            var result = TechnicianTool.Core.Localise.GetString(comment);
            // Same effect as result ?? message. Example: a key with an entry returns the entry
            // whatever the fallback says, while GetString("X") with no entry and no fallback
            // returns null.
            return result == null ? message : result;
        }

        /// <summary>
        /// An expression-bodied property, not a field, so GetString runs on every read. This text
        /// follows whatever Localise returns at the moment of the read, whereas the fields below
        /// keep the text resolved once at initialisation. nameof sets the key to the member's own
        /// name and keeps it in step if the property is renamed.
        /// </summary>
        public static string AppName => GetString(nameof(AppName), "Veltora TechTool");

        /// <summary>
        /// Also recomputed on each read, like the property above and the two below, so these texts
        /// never hold a stale value from startup.
        /// </summary>
        public static string TestVersionMessage => GetString(nameof(TestVersionMessage), "Field Trial Build.");

        /// <summary>
        /// The text has a {0} placeholder. If it is passed to string.Format, the single argument
        /// fills that slot. A translation must keep {0}: a format call throws FormatException when
        /// a placeholder index has no matching argument, and if {0} is dropped the argument simply
        /// vanishes from the text.
        /// </summary>
        public static string TestVersionExpiry => GetString(nameof(TestVersionExpiry), "Expiring on {0}.");

        public static string Expired => GetString(nameof(Expired), "This app has now EXPIRED.");

        /// <summary>
        /// First field. The type's static initialiser sets each field below once, in the order
        /// written, from a literal or nameof key and an English fallback. After that a field
        /// changes only if code assigns to it, so a language change later in the run does not show
        /// in these fields. It does show through the properties above, and through GetTheString
        /// when the key equals the field name.
        /// </summary>
        public static string NoConnectionExceptionMessage = GetString("NoConnectionExceptionMessage", "You do not seem to have network connectivity.");
        public static string GenericErrorOccurred = GetString("GenericErrorOccurred", "Unfortunately an error has occurred.");

        public static string LoginUserName = GetString("LoginUserName", "Username");
        public static string LoginPassword = GetString("LoginPassword", "Password");
        /// <summary>
        /// The fallback is a single space rather than empty text. When Localise has no entry for
        /// this key the field holds that space, not null, so code reading it gets a string it can
        /// measure or join.
        /// </summary>
        public static string LoginSelectServerPlaceHolder = GetString("LoginSelectServerPlaceHolder", " ");
        /// <summary>
        /// The leading space is part of the fallback. A translation without it would lose that gap
        /// wherever this text is joined after other words. The next field has the same leading
        /// space.
        /// </summary>
        public static string LoginSelectServer = GetString("LoginSelectServer", " Server");
        /// <summary>
        /// The field name is lowercase. GetTheString matches field names exactly, so only the name
        /// "server" finds this field, and "Server" returns unchanged.
        /// </summary>
        public static string server = GetString("server", " server");
        public static string LoginButton = GetString("LoginButton", "Sign in");
        public static string LoginVersion = GetString("LoginVersion", "Version");

        public static string SuccessWithTemporaryPassword = GetString("SuccessWithTemporaryPassword",
            "8");
        public static string LoginError_9 = GetString("LoginError_9",
            "9");

        /// <summary>
        /// Title for the terms text declared two fields below, whose fallback is several paragraphs
        /// separated by "\n\n". An entry for key TermsAndConditionsText replaces the whole block in
        /// one piece; the paragraphs have no separate keys.
        /// </summary>
        public static string TermsAndConditionsTitle = GetString("TermsAndConditionsTitle", "Terms of Use");

        public static string ForgotPasswordTitle = GetString("ForgotPasswordTitle", "Forgot Your Password?");

        public static string AutoLogin = GetString("AutoLogin", "Remember me");

        public static string UserSettings = GetString("UserSettings", "User Settings");
        /// <summary>
        /// The fallback is lowercase, unlike LoginPassword's "Password". The two use separate keys,
        /// so each language can word them differently.
        /// </summary>
        public static string Password = GetString("Password", "password");
        /// <summary>
        /// Same English fallback as LoginUserName but a separate key, so a language entry for one
        /// leaves the other unchanged.
        /// </summary>
        public static string Username = GetString("Username", "Username");

        public static string FilterBox = GetString("FilterBox", "Filter");

        /// <summary>
        /// From here to MenuItemSummary every action label uses its own field name as its key, so
        /// GetTheString's first lookup and the startup lookup ask Localise for the same key.
        /// </summary>
        public static string Edit = GetString("Edit", "Edit");
        public static string Save = GetString("Save", "Save");
        public static string Ok = GetString("Ok", "OK");
        public static string Done = GetString("Done", "Done");
        public static string Start = GetString("Start", "Start");
        public static string Back = GetString("Back", "Back");
        public static string CheckIn = GetString("CheckIn", "Check In");
        public static string CheckOut = GetString("CheckOut", "Check Out");
        public static string Cancel = GetString("Cancel", "Cancel");
        public static string Accept = GetString("Accept", "Accept");
        public static string Remove = GetString("Remove", "Remove");
        public static string Next = GetString("Next", "Next");
        public static string AllLinesTested = GetString("AllLinesTested", "All lines tested");
        public static string TestTripCompleted = GetString("TestTripCompleted", "Test trip completed");
        public static string MenuItemSummary = GetString("MenuItemSummary", "Summary");

        /// <summary>
        /// The key is Navigation, but the fallback is a short title rather than that word. Go by
        /// the fallback text, not the field name, when deciding where to use it.
        /// </summary>
        public static string Navigation = GetString("Navigation", "Tech Tool");
        public static string Loading = GetString("Loading", "Loading...");

        public static string Metric = GetString("Metric", "Metric");
        /// <summary>
        /// The UK and US imperial systems are separate keys, told apart only by the bracketed text
        /// in their fallbacks. The list from Metric to MetricHiRes holds five unit systems, each
        /// under its own key.
        /// </summary>
        public static string Imperial = GetString("Imperial", "Imperial (UK)");
        public static string USImperial = GetString("USImperial", "Imperial (US)");
        public static string SemiMetricUsGallons = GetString("SemiMetricUsGallons", "Semi-metric (US gallons)");
        public static string MetricHiRes = GetString("MetricHiRes", "Metric (High res)");

        //Terms and Conditions
        public static string TermsAndConditionsText = GetString("TermsAndConditionsText",
            "Mobile application usage terms and conditions\n\nWelcome to the Veltora Systems International (Pty) Ltd ('Veltora') mobile application. If you continue to log in to and use this mobile application, you are agreeing to comply with and be bound by the following terms and conditions of use, which together with our privacy policy govern Veltora's relationship with you in relation to this mobile application.  If you do not wish to be bound by these terms and conditions, then you may not access or use any of the content of this mobile application.\n\nVeltora is the owner of the mobile application and related website; with its registered office at 1 Sample Park, Example Road, Sampletown, 0000, South Africa; the company registration number is 0000/000000/00; place of registration is the Republic of South Africa.  The term 'you' refers to the user or viewer of our mobile application.\n\nThe use of this mobile application is subject to the following terms of use: \n\nDisclaimer\n\nYou agree that your use of this mobile application is for lawful purposes only. You agree that you will not use this mobile application for any unlawful purpose, including committing a criminal offense.\n\nThe content of the pages of this mobile application is for your general information and use only. It is subject to change without notice.\n\nVeltora reserves the right, in its sole discretion and without notice, to interrupt, suspend or terminate this mobile application, and to change the software and/or hardware required to gain access to the website though this application. Veltora will however, where practicable, provide notice of such changes.Veltora cannot provide any warranty or guarantee as to the accuracy, timeliness, performance, completeness or suitability of the information and materials found or offered through this mobile application for any particular purpose. You acknowledge that such information and materials may contain inaccuracies or errors and Veltora expressly exclude liability for any such inaccuracies or errors.\n\nThere is no guarantee that you will always be able to access the website through this mobile application. Veltora will not be liable to you for any interruption or delay that you experience in accessing the website, whatever the cause. Veltora does not warrant that the website or the server or mobile application that makes it available are free of viruses or bugs or other harmful components.\n\nLiability\n\nYour use of any information or materials on this website is entirely at your own risk, for which Veltora shall not be liable. The mobile application and all its contents are provided on an 'as is' basis, and Veltora makes no representations or warranties of any kind, whether express or implied, to the accuracy of the contents of the mobile application. It shall be your own responsibility to ensure that any products, services or information available through this website meet your specific requirements. Veltora does not warrant that the mobile application's functions will be uninterrupted or error-free, or that the site or its server is free from viruses or other harmful components\n\nVeltora, its owners, directors, employees, officials, suppliers, agents and/or representatives shall not be liable for any loss or damage, whether direct, indirect or consequential, or any expense of any nature whatsoever, which may be suffered by the user, which arises directly or indirectly from reliance of the mobile application and/or its content.\n\nVeltora shall not be responsible for any direct or indirect special consequential or other damage of any kind whatsoever suffered or incurred by you related to your use of, or your inability to access or use, the content or the website or any functionality of the website or of any linked website, even where Veltora is expressly advised thereof.\n\nYou will indemnify Veltora, its owners, members, employees, officials, agents or representatives, and keep them fully indemnified, from and against any loss or damage suffered or liability incurred in respect of any third party, which arises from your use of this website.\n\nUnauthorised use of this website may give rise to a claim for damages and/or be a criminal offense.\n\nPrivacy Policy\n\nPlease read the Veltora Privacy Policy for details of how we use information about you.  This policy is available on the home Veltora website: http://www.veltora.example/en/privacy-policy\n\nWaiver\n\nIf you breach these conditions and Veltora takes no action, we are still entitled to use our rights and remedies in the future and where you continue to breach these conditions.\n\nEnquiries\n\nFor all enquiries please contact info@veltora.example");

        public static string WorkOrders = GetString("WorkOrders", "Work Orders");
        public static string MyWorkOrders = GetString("MyWorkOrders", "My Work Orders");
        public static string MyWorkOrder = GetString("MyWorkOrder", "My Work Order");
        /// <summary>
        /// The key WorkOrder carries the accept-action text rather than a plain noun. The plural
        /// and "My" forms above each have their own key.
        /// </summary>
        public static string WorkOrder = GetString("WorkOrder", "Accept Work order");
        public static string Settings = GetString("Settings", "Settings");
        public static string Logout = GetString("Logout", "Log out");
        public static string Order = GetString("Order", "Order");

        public static string EditAsset = GetString("EditAsset", "Edit Asset");

        /// <summary>
        /// A short title followed by longer bodies. The last three fetch messages differ only in
        /// the noun and have no closing full stop, but each has its own key and so its own
        /// translation.
        /// </summary>
        public static string NoConnectivity = GetString("NoConnectivity", "No connectivity");
        public static string NoConnectivityCannotUpdate = GetString("NoConnectivityCannotUpdate", "There is no internet connectivity. Data cannot be updated");
        public static string NoConnectivityCheckInternet = GetString("NoConnectivityCheckInternet", "Please check your internet connection and try again.");
        public static string NoConnectivityCannotFetchOrgs = GetString("NoConnectivityCannotFetchOrgs", "There is a problem fetching and saving organisations");
        public static string NoConnectivityCannotFetchSites = GetString("NoConnectivityCannotFetchSites", "There is a problem fetching and saving sites");
        public static string NoConnectivityCannotFetchAssets = GetString("NoConnectivityCannotFetchAssets", "There is a problem fetching and saving assets");

        public static string ViaWiFi = GetString("ViaWiFi", "Via WiFi");
        public static string ViaData = GetString("ViaData", "Via Mobile Data");
        public static string InternetConnected = GetString("InternetConnected", "Internet Connected");
        public static string NoInternet = GetString("NoInternet", "No Internet");

        public static string SessionUnauthorised = GetString("SessionUnauthorised", "Server Session Expired");
        public static string LoginAgain = GetString("LoginAgain", "We need to log you in again");
        public static string Unauthorised = GetString("Unauthorised", "Unauthorised");
        public static string Privileges = GetString("Privileges", "You do not have sufficient permissions for this task.");
        public static string Permissions = GetString("Permissions", "Permissions");
        public static string SFException = GetString("SFException", "Salesforce exception");
        public static string OdometerConnectivityError = GetString("OdometerConnectivityError", "Error: Connectivity. The odomoter and/or engine hours could not be updated. Please try again");

        /// <summary>
        /// Labels for work order and asset details. Every field from AccountName to OrderCountLabel
        /// uses its own name as its key, so GetTheString and the startup lookup agree for all of
        /// them.
        /// </summary>
        public static string AccountName = GetString("AccountName", "Account Name");
        public static string Address = GetString("Address", "Address");
        public static string AdminInformation = GetString("AdminInformation", "Admin Information");
        public static string AssetSummary = GetString("AssetSummary", "Asset Summary");
        public static string NewInstallation = GetString("NewInstallation", "New Installation");
        public static string AssetInformation = GetString("AssetInformation", "Asset Information");
        /// <summary>
        /// Config here and ConfigDetails further down both fall back to "Additional Details". They
        /// are separate keys, so a language may word the two differently.
        /// </summary>
        public static string Config = GetString("Config", "Additional Details");
        public static string ContactName = GetString("ContactName", "Contact Name");
        public static string ContactPhone = GetString("ContactPhone", "Contact Phone");
        public static string Description = GetString("Description", "Description");
        public static string ContactInformation = GetString("ContactInformation", "Contact Information");
        public static string InstallSummary = GetString("InstallSummary", "Install Summary");
        public static string Make = GetString("Make", "Make");
        public static string Model = GetString("Model", "Model");
        public static string MobileDevice = GetString("MobileDevice", "Mobile Device");
        public static string Priority = GetString("Priority", "Priority");
        public static string SecondaryDevice = GetString("SecondaryDevice", "Secondary Device");
        public static string Subject = GetString("Subject", "Subject");
        public static string VIN = GetString("VIN", "VIN");
        public static string WorkOrderNumber = GetString("WorkOrderNumber", "Work Order Number");
        public static string Year = GetString("Year", "Year");
        public static string FitmentPartner = GetString("FitmentPartner", "Fitment Partner");
        public static string Region = GetString("Region", "City/Region");
        public static string Status = GetString("Status", "Status");
        public static string SpecialInstructions = GetString("SpecialInstructions", "Special Instructions");
        public static string FitmentDateTime = GetString("FitmentDateTime", "Fitment date/time");
        /// <summary>
        /// {0} takes a count when the text is formatted. "item(s)" covers both one item and many,
        /// so one key serves every count. A translation has to keep {0}, or the count is lost or
        /// the format call throws.
        /// </summary>
        public static string OrderCountLabel = GetString("OrderCountLabel", "Showing {0} item(s) in order of scheduled date/time");

        public static string NotCheckedIn = GetString("NotCheckedIn", "You are not checked in");

        public static string AssetColor = GetString("AssetColor", "Colour");
        public static string AssetDescription = GetString("AssetDescription", "Asset description");
        public static string Registration = GetString("Registration", "Registration number");

        public static string ScanVIN = GetString("ScanVIN", "Scan VIN");

        public static string AssetPhotoHeading = GetString("AssetPhotoHeading", "Asset Photo");
        public static string AssetPhotoInfo = GetString("AssetPhotoInfo", "Use the camera if you would like to replace the current asset photo");
        public static string AssetImageError = GetString("AssetImageError", "There was a problem uploading the image.");
        public static string AssetImageSaved = GetString("AssetImageSaved", "The image was saved successfully");
        public static string AssetImageSaving = GetString("AssetImageSaving", "The image is being saved to the server");

        /// <summary>
        /// This field and ErrorTableSummaryText two fields down share an English fallback but not a
        /// key.
        /// </summary>
        public static string NoTableSummaryText = GetString("NoTableSummaryText", "The config data is currently unavailable.");
        public static string NoTalsatixDeviceText = GetString("NoTalsatixDeviceText", "No units in range.");
        public static string ErrorTableSummaryText = GetString("ErrorTableSummaryText", "The config data is currently unavailable.");

        public static string WireHeading = GetString("WireHeading", "Wire");
        public static string LineHeading = GetString("LineHeading", "Line");
        public static string ConnectionHeading = GetString("ConnectionHeading", "Connection");
        /// <summary>
        /// Key VoltageHeading falls back to "Value". ValueHeading, further down, has the same
        /// fallback under its own key.
        /// </summary>
        public static string VoltageHeading = GetString("VoltageHeading", "Value");

        public static string ConfigDetails = GetString("ConfigDetails", "Additional Details");
        public static string AssetId = GetString("AssetId", "Asset ID");
        public static string MobileDeviceType = GetString("MobileDeviceType", "Mobile Device Type");
        public static string DeviceSerial = GetString("DeviceSerial", "Device Serial");
        public static string ConfigurationGroup = GetString("ConfigurationGroup", "Configuration Group");
        public static string ConfigurationStatus = GetString("ConfigurationStatus", "Configuration Status");
        public static string DriverManagement = GetString("DriverManagement", "Driver Management");
        public static string StarterCut = GetString("StarterCut", "Starter Cut");


        /// <summary>
        /// Outcome messages, mostly in success and failure pairs such as OrderAccepted and
        /// OrderNotAccepted. Each side of a pair is its own key.
        /// </summary>
        public static string OrderAccepted = GetString("OrderAccepted", "The order was accepted");
        public static string OrderNotAccepted = GetString("OrderNotAccepted", "There was a problem accepting this order");
        public static string OrdersNotFetched = GetString("OrdersNotFetched", "Orders cannot be fetched at this time. Pull to refresh");
        public static string SectionsNotFetched = GetString("SectionsNotFetched", "Inspection information could not be fetched at this time");
        public static string TableSummaryNotFetched = GetString("TableSummaryNotFetched", "Asset Summary could not be fetched at this time");
        public static string InstallSummaryNotFetched = GetString("InstallSummaryNotFetched", "Install Summary could not be fetched at this time");
        public static string DiagnosticDataNotFetched = GetString("DiagnosticDataNotFetched", "Certain diagnostic data could not be fetched at this time");
        public static string SectionNotesNotFetched = GetString("SectionNotesNotFetched", "The notes for this inspection section could not be fetched at this time");
        public static string SignatureNotFetched = GetString("SignatureNotFetched", "The signature could not be fetched at this time");
        public static string OrderDeAccepted = GetString("OrderDeAccepted", "Work order(s) removed from your list");
        /// <summary>
        /// {0} takes the number of the order that could not be removed. The text has one
        /// placeholder, and a translation must keep that index.
        /// </summary>
        public static string OrderNotDeAccepted = GetString("OrderNotDeAccepted", "There was a problem removing order number {0}");
        public static string StatusNotUpdated = GetString("StatusNotUpdated", "The status could not be updated in Salesforce");
        public static string NotDeleteUnsuccessful = GetString("NotDeleteUnsuccessful", "The note could not be deleted at this time");


        public static string AssetInspectionPre = GetString("AssetInspectionPre", "Pre-Inspection");
        public static string AssetInspectionPost = GetString("AssetInspectionPost", "Post-Inspection");
        public static string Interior = GetString("Interior", "Interior");
        public static string Exterior = GetString("Exterior", "Exterior");
        public static string DashboardLights = GetString("DashboardLights", "Dashboard warning lights");
        public static string Other = GetString("Other", "Other");

        /// <summary>
        /// The fallback is already in capitals. Neither GetString nor Localise's call here changes
        /// case, so a translation has to supply its own capitals.
        /// </summary>
        public static string CustomerSignatureHeading = GetString("CustomerSignatureHeading", "CUSTOMER SIGNATURE");

        public static string InspectInstruction = GetString("InspectInstruction", "Inspect the asset thoroughly and mark the inspection list. Notes to be provided for unsatisfactory items.");
        public static string NoteDetailTitle = GetString("NoteDetailTitle", "Detail");
        public static string NoteEmptyCannotContinue = GetString("NoteEmptyCannotContinue", "Error - text is mandatory");
        public static string NoteRemove = GetString("NoteRemove", "Please add text or remove the note");
        /// <summary>
        /// Two placeholders, {0} then {1}. A translation may move them within the sentence but must
        /// keep both. A missing index drops that argument from the output, and an index of 2 or
        /// higher throws FormatException when two arguments are supplied.
        /// </summary>
        public static string NoteInfo = GetString("NoteInfo", "Upload, take a photo or add a note for the {0} {1}.");

        public static string CustomerNamePlaceholder = GetString("CustomerNamePlaceholder", "Enter Customer Name Here");
        public static string CustomerLabel = GetString("CustomerLabel", "Customer");
        /// <summary>
        /// Same fallback "Customer" as CustomerLabel above, under a different key.
        /// </summary>
        public static string CustomerSignaturePrompt = GetString("CustomerSignaturePrompt", "Customer");
        public static string CustomerSignatureInstruction = GetString("CustomerSignatureInstruction", "By signing you agree that the pre-inspection has been completed by the technician.");


        public static string CustomerSignatureLabel = GetString("CustomerSignatureLabel", "Signature");
        public static string InspectionSignatureNotFetched = GetString("InspectionSignatureNotFetched", "The customer signature could not be fetched at this time.");
        public static string InspectionSaved = GetString("InspectionSaved", "Inspection saved successfully");
        public static string InspectionNotesSaved = GetString("InspectionNotesSaved", "Inspection notes saved successfully");
        public static string InspectionNotesNotSaved = GetString("InspectionNotesNotSaved", "Inspection notes were not saved");

        /// <summary>
        /// The fallback ends with a space, so text appended after it, such as the failing address,
        /// is separated from the last word. A translation should keep that trailing space.
        /// </summary>
        public static string SignatureImageLoadError = GetString("SignatureImageLoadError", "Failed to Get Signature Image from URL ");
        public static string TapToSign = GetString("TapToSign", "Tap here to Sign");
        /// <summary>
        /// The fallback is two spaces. As with the login placeholder, a missing entry gives
        /// whitespace, not null.
        /// </summary>
        public static string RemoveText = GetString("RemoveText", "  ");

        public static string CannotSaveSignature = GetString("CannotSaveSignature", "Cannot save the signature");
        public static string NoCustomerName = GetString("NoCustomerName", "Please enter a customer name");
        public static string NoSignature = GetString("NoSignature", "Please provide a signature");
        public static string ClearLabel = GetString("ClearLabel", "Clear");

        public static string CompletedInspectionLabel = GetString("CompletedInspectionLabel", "Post inspection completed");
        public static string CompletedJobLabel = GetString("CompletedJobLabel", "Job completed");
        /// <summary>
        /// Same fallback "Signature" as CustomerSignatureLabel, under its own key.
        /// </summary>
        public static string SignatureLabel = GetString("SignatureLabel", "Signature");

        public static string CalibrationPromptText = GetString("CalibtrationPromptText", "How would you like to calibrate the {0}?");

        /// <summary>
        /// Calibration method labels: user entry, app calibration by GPS, and app calibration by
        /// preset distance. AppCalibrationOptionText below is a general app label without the
        /// method.
        /// </summary>
        public static string UserCalibrationOptionText = GetString("UserCalibrationOptionText", "User calibration");
        public static string AppCalibrationGPSOptionText = GetString("AppCalibrationGPSOptionText", "App calibration using on-board GPS");
        public static string AppCalibrationDistanceOptionText = GetString("AppCalibrationDistanceOptionText", "App calibration using a preset distance");

        public static string AppCalibrationOptionText = GetString("AppCalibrationOptionText", "App calibration");

        /// <summary>
        /// The fallback names the unit the user types: pulses per 1000 meters for speed. The RPM
        /// text below uses pulses per 1000 RPM.
        /// </summary>
        public static string UserCalibrationDistanceDetailText = GetString("UserCalibrationDistanceDetailText",
            "Enter the calibration for the speed sender using pulses per 1000 meters.");
        public static string UserCalibrationRPMDetailText = GetString("UserCalibrationRPMDetailText",
            "Enter the calibration for the RPM sender using pulses per 1000 RPM.");
        public static string AppCalibrationGPSDetailText = GetString("AppCalibrationGPSDetailText", "Calibrate speed using the OBCs on-board GPS whilst driving the vehicle for a short while.");
        public static string AppCalibrationDistanceDetailText = GetString("AppCalibrationDistanceDetailText", "Calibrate speed by driving the vehicle for a specific distance at a constant speed.");
        public static string AppCalibrationRPMDetailText = GetString("AppCalibrationRPMDetailText", "Calibrate RPM by rev'ing the vehicle at a constant RPM for a short while.");

        public static string RPMHeading = GetString("RPMHeading", "RPM");
        public static string SpeedHeading = GetString("SpeedHeading", "Speed");

        public static string DeviceConfigHeading = GetString("DeviceConfigHeading", "Mobile Device Setup");
        public static string Notes = GetString("Notes", "Notes");

        //Ratings View
        public static string IncompleteWorkOrder = GetString("IncompleteWorkOrder", "Incomplete Work Order");
        public static string PleaseDisclose = GetString("PleaseDisclose", "Please disclose the reason why the work order has not been completed.");
        public static string WorkOrderCompletion = GetString("WorkOrderCompletion", "Work Order Completion");
        public static string PostWorkOrderConfirm = GetString("PostWorkOrderConfirm", "Has the entire work order been completed successfully?");
        public static string Yes = GetString("Yes", "Yes");
        public static string No = GetString("No", "No");

        public static string InventoryRequirementHeading = GetString("InventoryRequirementHeading", "Inventory");
        /// <summary>
        /// This text and the next read as one sentence, "View the list" followed by text that
        /// begins with lowercase "of". The second fallback has no leading space. A translation must
        /// split the sentence at the same point for the two keys to keep fitting together.
        /// </summary>
        public static string InventoryViewList = GetString("InventoryViewList", "View the list");
        public static string InventoryRequirementsText = GetString("InventoryRequirementsText", "of inventory requirements prescribed for this installation.");
        /// <summary>
        /// This field shares one lookup key with the field above. When the current language has an
        /// entry for that key, both show the same text. The next field uses its own name as its key.
        /// </summary>
        public static string CustomerSignatureInstructionPreInspection = GetString("CustomerSignatureInstruction",
            "By signing you agree that the pre-inspection has been completed by the technician.");
        /// <summary>
        /// The fallback ends with a colon and nothing after it, so whatever is agreed to must come
        /// from other text.
        /// </summary>
        public static string CustomerSignatureInstructionPostInspection = GetString(nameof(CustomerSignatureInstructionPostInspection),
            "By signing you agree to the following:");

        public static string UnknownInspectionType = GetString("UnknownInspectionType", "Error InspectionType Unknown");

        public static string DetailAssetInstallResults = GetString("DetailAssetInstallResults", "Detailed,AssetSummary and InstallSummary Tasks Have Completed");

        /* Added parts */

        public static string PeripheralsHeading = GetString("PeripheralsHeading", "Peripherals (Serialised)");
        /// <summary>
        /// Inventory headings, several in long and short forms under separate keys, such as
        /// ConfigGroup and ConfigGroupShortened, or SerialNumberHeading and SerialNumber.
        /// </summary>
        public static string SerialisedHeading = GetString("SerialisedHeading", "Serialised");
        public static string NonSerialisedHeading = GetString("NonSerialisedHeading", "Non-Serialised");
        public static string ItemHeading = GetString("ItemHeading", "Item");
        public static string UnitType = GetString("UnitType", "Unit type");
        public static string ConfigGroup = GetString("ConfigGroup", "Config group");
        public static string ConfigGroupShortened = GetString("ConfigGroupShortened", "Config");
        public static string Serial = GetString("Serial", "Serial");
        public static string SerialNumberHeading = GetString("SerialNumberHeading", "Serial no.");
        public static string QuantityHeading = GetString("QuantityHeading", "Qty");
        public static string EditSerialHeading = GetString("EditSerialHeading", "Edit Serial Number");
        public static string SerialNumber = GetString("SerialNumber", "Serial number");
        /// <summary>
        /// Three texts cover absent values with different meanings: NotAvailable, NotApplicable
        /// below, and AbbreviatedNotApplicableText ("N/A") further down. Each has its own key.
        /// </summary>
        public static string NotAvailable = GetString("NotAvailable", "Not Available");
        public static string NoPeripherals = GetString("NoPeripherals", "No Peripherals");
        public static string AddItemLabel = GetString("AddItemLabel", "Add new item");
        public static string NotApplicable = GetString("NotApplicable", "Not applicable");
        public static string AddSerialNumberLabel = GetString("AddSerialNumberLabel", "Add serial number");

        /// <summary>
        /// The failure fallbacks in this group open with "Error:", but the informational ones do
        /// not. Similar texts without the prefix appear further down under other keys.
        /// </summary>
        public static string InvalidQuantityError = GetString("InvalidQuantityError", "Please enter valid value for quantity");
        public static string QuantityUpdateSuccessful = GetString("QuantityUpdateSuccessful", "Quantity has been updated");
        public static string QuantityUpdateError = GetString("QuantityUpdateError", "Error: The quantity was not updated. Please try again.");
        public static string SerialNumberError = GetString("SerialNumberError", "Error: The serial number was not updated. Please try again.");
        public static string AddNewItemError = GetString("AddNewItemError", "Error: The new item was not added. Please try again.");
        public static string InventoryListUnavailable = GetString("InventoryListUnavailable", "Inventory list empty.");
        public static string InventoryListItemAdded = GetString("InventoryListItemAdded", "Item has been added");
        public static string InventoryListErrorAddingItem = GetString("InventoryListErrorAddingItem", "There was an error adding the new item");

        public static string ConnectTalsatixDeviceError = GetString("ConnectTalsatixDeviceError", "Could not connect to the Veltora device, please try again");
        /// <summary>
        /// Message for an empty collection of GATT characteristics, the Bluetooth Low Energy
        /// attribute type. The two below cover empty parameter lists for saving and extracting.
        /// </summary>
        public static string GattCharacteristicsEmptyMessage = GetString("GattCharacteristicsEmptyMessage", "GattCharacteristics can not be empty.");
        public static string SaveParamsListEmptyMessage = GetString("SaveParamsListEmptyMessage", "List of parameters to save can not be empty.");
        public static string ExtractParamsListEmptyMessage = GetString("ExtractParamsListEmptyMessage", "List of parameters to extract can not be empty.");

        public static string BLEServiceNotInitialized = GetString("BLEServiceNotInitialized", "Bluetooth service not initiliazed.");

        /// <summary>
        /// {0} names the thing being calibrated. The RPM version below and
        /// CalibrationSuccessfulText take the same single argument.
        /// </summary>
        public static string ManualSpeedCalibInstructionsText = GetString("ManualSpeedCalibInstructionsText", "Type in the correct speed calibration value for the {0}");
        public static string ManualRPMCalibInstructionsText = GetString("ManualRPMCalibInstructionsText", "Type in the correct RPM calibration value for the {0}");
        /// <summary>
        /// Input labels for the manual entries above: a count per 1000 m for speed, and a count per
        /// second for RPM.
        /// </summary>
        public static string ManualSpeedCalibInputLabelText = GetString("ManualSpeedCalibInputLabelText", "Pulses per 1000m");
        public static string ManualRPMCalibInputLabelText = GetString("ManualRPMCalibInputLabelText", "Pulses per second");

        public static string SpeedCalibUnavailableText = GetString("SpeedCalibUnavailableText", "Speed calibration unavailable");

        public static string ShowConsoleOutputText = GetString("ShowConsoleOutputText", "Show console output");
        public static string HideConsoleOutputText = GetString("HideConsoleOutputText", "Hide console output");

        public static string CalibrationErrorText = GetString("CalibrationErrorText", "Calibration error, please retry.");
        public static string CalibrationInitErrorText = GetString("CalibrationInitErrorText", "Init Calibration error, please retry.");
        public static string CalibrationHeaderErrorText = GetString("CalibrationHeaderErrorText", "Calibration error");

        /// <summary>
        /// nameof gives the field's own name at compile time, so the key follows a rename
        /// automatically. That also means renaming the field changes the key, and any language
        /// entries stored under the old name stop matching. Fields with literal keys keep their key
        /// across a rename.
        /// </summary>
        public static string GPSSignalErrorText = GetString(nameof(GPSSignalErrorText),
            "The GPS signal strength is too low for calibration, please try again."
            );
        public static string GPSSignalErrorHeaderText = GetString(nameof(GPSSignalErrorHeaderText),
            "GPS signal low"
            );

        public static string CalibrationHeaderSuccessfulText = GetString("CalibrationHeaderSuccessfulText", "Calibration complete.");
        /// <summary>
        /// {0} names what was calibrated. It pairs with the header fallback "Calibration complete."
        /// above, which has no placeholder.
        /// </summary>
        public static string CalibrationSuccessfulText = GetString("CalibrationSuccessfulText", "The {0} has been successfully calibrated.");

        public static string CalibrationSavedText = GetString("CalibrationSavedText", "Calibration saved");

        public static string DrivingInstructionText = GetString("DrivingInstructionText", "Press the button below when ready to start calibrating.");

        /// <summary>
        /// {0} takes the target RPM value. The word RPM is fixed in the fallback, so the argument
        /// should be the bare number.
        /// </summary>
        public static string RevingInstructionText =
            GetString("RevingInstructionText", "Press the Start button below when you reach {0} RPM.");

        public static string DrivingHeaderInstructionText = GetString("DrivingHeaderInstructionText", "Drive the vehicle at a constant speed above the minimum speed indicated until calibration is complete.");
        /// <summary>
        /// Fragments for calibration console output. Each fallback ends with ": ", and all but the
        /// first begin with "\n". When a value follows each fragment and they are joined in order,
        /// they form one labelled line per setting. Translations must keep the newlines and the
        /// trailing colon and space.
        /// </summary>
        public static string FrequencyInputConfiguration = GetString("FrequencyInputConfiguration", "FrequencyInputConfiguration: ");
        /// <summary>
        /// Unlike its neighbours, the fallback has a space after the newline, so this line starts
        /// one space in.
        /// </summary>
        public static string ConversionMultiplier = GetString("ConversionMultiplier", "\n ConversionMultiplier: ");
        public static string ConversionDivisor = GetString("ConversionDivisor", "\nConversionDivisor: ");
        public static string InputLowTriggerLevel = GetString("InputLowTriggerLevel", "\nInputLowTriggerLevel: ");
        public static string InputHighTriggerLevel = GetString("InputHighTriggerLevel", "\nInputHighTriggerLevel: ");

        /// <summary>
        /// The banner text has its spacing built in: the fallback opens with a newline and ends
        /// with a newline after "Input Configuration:", so the fragments above follow on the next
        /// line.
        /// </summary>
        public static string CalibrationOutputHeading_Initial = GetString("CalibrationOutputHeading_Initial",
            "\n=== Speed Calibration by Distance  ==\n\nInput Configuration:\n");
        public static string CalibrationOutputHeading_Start = GetString("CalibrationOutputHeading_Start", "\n = = =  Start Pulse Count =");
        public static string CalibrationOutputHeading_Complete = GetString("CalibrationOutputHeading_Complete", "\n = = = Calibration Complete = = = = \n\n");
        /// <summary>
        /// A closing rule followed by two newlines, which leaves a blank line after the block.
        /// </summary>
        public static string CalibrationCloseHeading = GetString("CalibrationCloseHeading", "\n===================================\n\n");
        public static string InitCalibration = GetString("InitCalibration", "\nInitCalibration: ");
        public static string ErrorRetrievingStartPulse = GetString("ErrorRetrievingStartPulse", "Error Retrieving Start PulseCount");
        public static string ErrorRetrievingEndPulse = GetString("ErrorRetrievingStartPulse", "Error Retrieving End PulseCount");
        public static string ErrorSavingOBC = GetString("ErrorSavingOBC", "Error Saving to OBC");

        //For calibration view model
        public static string ValueCannotNotLessThanText = GetString("ValueCannotNotLessThanText", "Value cannot be less than {0}.");
        /// <summary>
        /// {0} takes the limit that was crossed. The lower and upper limits have separate keys, and
        /// both keep the same single placeholder.
        /// </summary>
        public static string ValueCannotNotMoreThanText = GetString("ValueCannotNotMoreThanText", "Value cannot be more than {0}.");
        public static string ProvideValueText = GetString("ProvideValueText", "Please provide a value.");
        public static string CalibrationValuesSavedText = GetString("CalibrationValuesSavedText", "The calibration values have been saved to the device");

        public static string RevingHeaderInstructionText = GetString("RevingHeaderInstructionText", "Rev the vehicle at the rev count indicated below until RPM calibration is complete.");
        public static string DistanceHeaderInstructionText = GetString("DistanceHeaderInstructionText", "Drive the vehicle at a constant speed for the selected distance.");

        public static string DistanceInstructionText_Initial = GetString("DistanceInstructionText_Initial", "Press the button below when ready to start driving.");
        /// <summary>
        /// The key is DistanceInstructionText_AtEnd, not the field's name.
        /// GetTheString("DistanceInstructionText_End") first asks Localise for key
        /// DistanceInstructionText_End, then falls back to the text found under _AtEnd at startup.
        /// </summary>
        public static string DistanceInstructionText_End = GetString("DistanceInstructionText_AtEnd", "Press the button below once you have driven the selected distance");
        /// <summary>
        /// The fallback " M" starts with a space, so it can follow a number directly. A translation
        /// of the unit needs the same leading space.
        /// </summary>
        public static string DistanceCalibrationUnits = GetString("DistanceCalibrationUnits", " M");

        public static string RevingRequiredInstructionText = GetString("RevingRequiredInstructionText", "REQUIRED TEST REV COUNT");
        public static string DrivingRequiredInstructionText = GetString("DrivingRequiredInstructionText", "MINIMUM TEST SPEED");
        public static string DistanceRequiredInstructionText = GetString("DistanceRequiredInstructionText", "REQUIRED DISTANCE");
        public static string TargetDistanceText = GetString("TargetDistanceText", "Target Calibration Distance: ");
        /// <summary>
        /// The one-minute figure exists only in the text; nothing here times or limits the
        /// calibration.
        /// </summary>
        public static string InCalibratingInstructionText = GetString("InCalibratingInstructionText", "Please wait for calibration to complete. This can take up to 1 minute.");

        /// <summary>
        /// These three fallbacks are lowercase single words, so they read correctly only in the
        /// middle of a sentence, such as the {0} slot in SwitchCalibrationLinkText.
        /// </summary>
        public static string DistanceText = GetString("DistanceText", "distance");
        public static string RpmText = GetString("RpmText", "rpm");
        public static string TimeText = GetString("TimeText", "time");
        public static string SwitchCalibrationTime = GetString("SwitchCalibrationTime", "Tap to calibrate using time");
        /// <summary>
        /// {0} takes one of the lowercase words above. The time case also has its own fixed
        /// sentence, SwitchCalibrationTime, which has no placeholder and no full stop.
        /// </summary>
        public static string SwitchCalibrationLinkText = GetString("SwitchCalibrationLinkText", "Tap to calibrate using {0}.");

        public static string CalibrationNotSavedText = GetString("CalibrationNotSavedText", "Calibration could not be saved. Please try again.");
        /// <summary>
        /// Key FrequencyInputConfigDataErrorText differs from the field name. A language entry has
        /// to use the key, while GetTheString has to be given the field name.
        /// </summary>
        public static string InvalidFreqInputConfigDataText = GetString("FrequencyInputConfigDataErrorText", "Frequency input configuration details are invalid.");
        public static string FreqInputConfigNotFetchedText = GetString("FreqInputConfigNotFetchedText", "Frequency input configuration details could not be extracted.");

        public static string CalibrationFailedText = GetString("CalibrationFailedText", "Calibration failed. Please try again.");
        public static string CalibrationCompleted = GetString("CalibrationCompleted", "Calibration completed");

        public static string SaveParamItemsListEmptyMessage = GetString("SaveParamsListEmptyMessage", "List of items within parameters to save can not be empty.");

        //For old diagnostic views (pre-split)
        public static string StartCapsText = GetString("StartCapsText", "START");
        /// <summary>
        /// Capitalised START, END and COMPLETE are separate keys from the mixed-case Start and Stop
        /// below, so the capitals come from the text itself.
        /// </summary>
        public static string EndCapsText = GetString("EndCapsText", "END");
        public static string CompleteCapsText = GetString("CompleteCapsText", "COMPLETE");
        public static string StartText = GetString("StartText", "Start");
        public static string StopText = GetString("StopText", "Stop");

        public static string StartTimeText = GetString("StartTimeText", "Start time");
        public static string EndTimeText = GetString("EndTimeText", "End time");
        public static string CompleteTimeText = GetString("CompleteTimeText", "Calibration Completed time");

        public static string FrequencyDataText = GetString("FrequencyDataText", "Frequency data");
        public static string GPSVelocityDataText = GetString("GPSVelocityDataText", "GPS velocity data");
        public static string TargetRPMText = GetString("TargetRPMText", "Target RPM");
        public static string DataCountText = GetString("DataCountText", "Data count");
        public static string AllowedSpikesText = GetString("AllowedSpikesText", "Allowed spikes");
        public static string AllowedSpikeDeviationText = GetString("AllowedSpikeDeviationText", "Allowed spike deviation");
        public static string AverageRatioText = GetString("AverageRatioText", "Average ratio");
        /// <summary>
        /// The fallback has a space at each end, so it can sit between other text without extra
        /// padding. A translation should keep both spaces.
        /// </summary>
        public static string CalibrationPassedText = GetString("CalibrationPassedText", " Calibration passed ");

        /// <summary>
        /// Spelled-out labels for the same four settings that the colon-ended fragments above name.
        /// They use separate keys, so changing one set leaves the other unchanged.
        /// </summary>
        public static string MultiplierText = GetString(nameof(MultiplierText), "Multiplier");
        public static string DivisorText = GetString(nameof(DivisorText), "Divisor");
        public static string InputLowTriggerLevelText = GetString(nameof(InputLowTriggerLevelText), "Input low trigger level");
        public static string InputHighTriggerLevelText = GetString(nameof(InputHighTriggerLevelText), "Input high trigger level");

        /// <summary>
        /// Words for true and false, so a language can translate them. Nothing here converts a
        /// bool; code must pick the field that matches its value.
        /// </summary>
        public static string TrueText = GetString(nameof(TrueText), "True");
        public static string FalseText = GetString(nameof(FalseText), "False");

        /// <summary>
        /// The fallback is one line feed, "\n", with no carriage return, and CRLF_CRLF is two line
        /// feeds. Because they pass through GetString, a language entry can replace the separator
        /// itself.
        /// </summary>
        public static string CRLF = GetString(nameof(CRLF), "\n");
        public static string CRLF_CRLF = GetString(nameof(CRLF_CRLF), "\n\n");

        public static string BluetoothDeviceList = GetString(nameof(BluetoothDeviceList), "Bluetooth Device List");

        public static string DataExtractError = GetString(nameof(DataExtractError), "An error has occurred while extracting the details from the device, please try again...");
        public static string DataExtractPulsesError = GetString(nameof(DataExtractError), "An error has occurred while extracting the Calibration Pulses from the device, please try again...");
        //For Installation Diagnostics
        public static string InstallationDiagnostics = GetString(nameof(InstallationDiagnostics), "Diagnostics");
        /// <summary>
        /// {0} takes the identifier of the mobile device whose status is shown.
        /// </summary>
        public static string BluetoothDeviceConnectionStatus = GetString(nameof(BluetoothDeviceConnectionStatus),
            "Status information received from bluetooth connection to mobile device {0}");
        /// <summary>
        /// Passing the key BluetoothDeviceNotConnectedStatus to GetTheString does not reach this
        /// text, because that method searches field names, not keys.
        /// </summary>
        public static string NotConnected = GetString("BluetoothDeviceNotConnectedStatus", "Not Connected");

        //General status info
        public static string GeneralStatusInformation = GetString(nameof(GeneralStatusInformation), "General Status Information");
        public static string RawUnitDateAndTime = GetString(nameof(RawUnitDateAndTime), "Raw unit date & time");
        /// <summary>
        /// Key VehicleMode falls back to "Trip mode"; the field name and its text differ.
        /// </summary>
        public static string VehicleMode = GetString(nameof(VehicleMode), "Trip mode");
        public static string DriverID = GetString(nameof(DriverID), "Driver ID");
        public static string Odometer = GetString(nameof(Odometer), "Odometer");
        public static string ConfigVersion = GetString(nameof(ConfigVersion), "Config version");
        public static string FirmwareVersion = GetString(nameof(FirmwareVersion), "Firmware version");
        public static string HardwareVersion = GetString(nameof(HardwareVersion), "Hardware version");
        public static string OnboardMagixBeaconID = GetString(nameof(OnboardMagixBeaconID), "Onboard Magix beacon ID");
        public static string ExternalBatteryVoltage = GetString(nameof(ExternalBatteryVoltage), "External battery voltage");
        public static string InternalBatteryVoltage = GetString(nameof(InternalBatteryVoltage), "Internal battery voltage");
        public static string InternalBatteryState = GetString(nameof(InternalBatteryState), "Internal battery state");
        public static string GSMQualityStatus = GetString(nameof(GSMQualityStatus), "GSM quality status");
        /// <summary>
        /// Abbreviations here fall back to themselves. Each still has its own key, so a language
        /// can expand or replace one.
        /// </summary>
        public static string APN = GetString(nameof(APN), "APN");
        public static string MSISDN = GetString(nameof(MSISDN), "MSISDN");
        public static string IMSI = GetString(nameof(IMSI), "IMSI");
        public static string IMEI = GetString(nameof(IMEI), "IMEI");

        //Latest position info
        public static string LatestPositionInformation = GetString(nameof(LatestPositionInformation), "Latest Position Information");
        public static string GPSDateAndTime = GetString(nameof(GPSDateAndTime), "GPS date and time");
        public static string Longitude = GetString(nameof(Longitude), "Longitude");
        public static string Latitude = GetString(nameof(Latitude), "Latitude");
        public static string GPSVelocity = GetString(nameof(GPSVelocity), "GPS Velocity");
        public static string Altitude = GetString(nameof(Altitude), "Altitude");
        public static string Heading = GetString(nameof(Heading), "Heading");
        public static string NumberOfSatellites = GetString(nameof(NumberOfSatellites), "Number of satellites");
        public static string HDOP = GetString(nameof(HDOP), "HDOP");
        public static string AgeOfData = GetString(nameof(AgeOfData), "Age of data");
        public static string LockState = GetString(nameof(LockState), "Lock state");

        public static string PeripheralStatusInformation = GetString(nameof(PeripheralStatusInformation), "Peripheral Status Information");

        //Computed Peripheral Values
        public static string ValueHeading = GetString(nameof(ValueHeading), "Value");

        public static string SetApn = GetString(nameof(SetApn), "Set Apn");
        /// <summary>
        /// The rule stated in this text is that both username and password are given, or neither.
        /// Neither is checked here. The next text covers an empty APN.
        /// </summary>
        public static string SaveApnError = GetString(nameof(SaveApnError), "Please provide both a username and password, or leave them both empty.");
        public static string ApnEmptyError = GetString(nameof(ApnEmptyError), "Please complete the APN field before saving.");
        public static string ApnSavedSuccess = GetString(nameof(ApnSavedSuccess), "The APN details were saved successfully");
        public static string ApnError = GetString(nameof(ApnError), "APN saving error, please retry.");
        public static string ApnCompleteHeader = GetString(nameof(ApnCompleteHeader), "Saving complete.");
        public static string ApnErrorHeader = GetString(nameof(ApnErrorHeader), "Saving error");

        public static string AssetSiteTime = GetString(nameof(AssetSiteTime), "Asset site time");
        public static string LastTripDistance = GetString(nameof(LastTripDistance), "Last trip distance");
        public static string LastTripDateTime = GetString(nameof(LastTripDateTime), "Last trip date/time");
        public static string CurrentSubTripDistance = GetString(nameof(CurrentSubTripDistance), "Current sub-trip distance");
        public static string EngineHours = GetString(nameof(EngineHours), "Engine hours");
        public static string CANScriptDeviceName = GetString(nameof(CANScriptDeviceName), "CAN script device name");
        public static string DeviceDriverVersion = GetString(nameof(DeviceDriverVersion), "Device driver version");
        public static string DeviceDriverUpdate = GetString(nameof(DeviceDriverUpdate), "Device driver update");
        public static string CANPICDriverUpdate = GetString(nameof(CANPICDriverUpdate), "CAN PIC driver update");
        public static string CANPICDriverVersion = GetString(nameof(CANPICDriverVersion), "CAN PIC driver version");
        public static string LastConfigUpdate = GetString(nameof(LastConfigUpdate), "Last configuration update");
        public static string Speed = GetString(nameof(Speed), "Speed");
        public static string SpeedCalibration = GetString(nameof(SpeedCalibration), "Speed calibration");
        public static string SpeedCalibrationDateTime = GetString(nameof(SpeedCalibrationDateTime), "Speed calibration date/time");
        public static string RPM = GetString(nameof(RPM), "RPM");
        public static string RPMCalibration = GetString(nameof(RPMCalibration), "RPM calibration");
        public static string RPMCalibrationDateTime = GetString(nameof(RPMCalibrationDateTime), "RPM calibration date/time");
        /// <summary>
        /// {0} takes the completion time of the last finished schedule.
        /// </summary>
        public static string DiagnosticStatusInfo = GetString(nameof(DiagnosticStatusInfo),
            "Status information received from the last successfully completed schedule on {0}");

        /// <summary>
        /// Short form of NotApplicable above, under its own key.
        /// </summary>
        public static string AbbreviatedNotApplicableText = GetString(nameof(AbbreviatedNotApplicableText), "N/A");

        //Inventory Search View Model
        public static string EditQuantity = GetString("EditQuantity", "Edit Quantity");
        /// <summary>
        /// Close to QuantityUpdateError's text but without its "Error:" prefix. The next two follow
        /// the same pattern for the serial number and new item, and all use separate keys.
        /// </summary>
        public static string ErrorQuantityUpdate = GetString("ErrorQuantityUpdate", "The quantity was not updated.Please try again.");
        public static string ErrorSerialUpdate = GetString("ErrorSerialUpdate", "The serial number was not updated. Please try again");
        public static string ErrorAddINewItem = GetString("ErrorAddINewItem", "The new item was not added. Please try again");
        public static string SelectItemToAdd = GetString("SelectItemToAdd", "Select new item to add");

        //String Converter
        public static string None = GetString(nameof(None), "None");

        //Settings
        public static string UnitsofMeasure = GetString("UnitsOfMeasure", "Units of measure");
        public static string MeasurementUnits = GetString("MeasurementUnits", "Measurement units");
        public static string Distance = GetString("MeasurementUnits", "Measurement units");
        public static string Consumption = GetString("Consumption", "Consumption");
        public static string UnitsofMeasureDescription = GetString("UnitsofMeasureDescription", "Select units of measure below");
        public static string DateAndTimeFormat = GetString("DateAndTimeFormat", "Date and Time Formats");
        public static string DateAndTimeFormartDescription = GetString("DateAndTimeFormartDescription", "Select the preferred date and time formats below");
        public static string DateSeparator = GetString("DateSeparator", "Date Separator");
        public static string DateFormat = GetString("DateFormat", "Date Format");
        public static string TimeFormat = GetString("TimeFormat", "Time Format");
        public static string LoginError_TT406 = GetString("LoginError_TT406", "Login Error TT-406");
        public static string SelectDistance = GetString("SelectDistance", "Select distance");
        public static string SelectMeasurementUnits = GetString("SelectMeasurementUnits", "Select your measurement units");
        public static string SelectConsumptionType = GetString("SelectConsumptionType", "Select your consumption type");

        /// <summary>
        /// Each fallback holds a "\n" that breaks the message into two lines. The four differ only
        /// in the setting they name.
        /// </summary>
        public static string ErrorGetUnitsOfMeasure = GetString("ErrorGetUnitsOfMeasure", "Units of measure settings could not be retrieved.\nPlease try again.");
        public static string ErrorGetDateFormats = GetString("ErrorGetDateFormats", "Date format settings could not be retrieved.\nPlease try again.");
        public static string ErrorGetTimeFormats = GetString("ErrorGetTimeFormats", "Time format settings could not be retrieved.\nPlease try again.");
        public static string ErrorGetDateSeparators = GetString("ErrorGetDateSeparators", "Date separator settings could not be retrieved.\nPlease try again.");

        //Diagnostic Schedule Config

        public static string EmptyOdometerPlaceholder = GetString("EmptyOdometerPlaceholder", "Add odometer");
        /// <summary>
        /// Two placeholders separated by a space. A translation must keep both indices; the same
        /// holds for CurrentEngineHours below.
        /// </summary>
        public static string CurrentOdometer = GetString("CurrentOdometer", "Current Odometer: {0} {1}");
        /// <summary>
        /// Key LowerOdometerReading differs from the field name. The engine-hours and combined
        /// warnings below use their own names as keys, and together the three cover odometer only,
        /// engine hours only, and both.
        /// </summary>
        public static string LowerOdometerValue = GetString("LowerOdometerReading", "Please note, the updated odometer value is lower than the previous odometer value.");

        /// <summary>
        /// {0} sits inside the parentheses. SetEngineHoursLabel below has fixed "(hrs)" text with
        /// no placeholder, so that label takes no argument.
        /// </summary>
        public static string SetOdometerLabel = GetString("SetOdometerLabel", "Set Odometer to ({0})");
        public static string SelectToUpload = GetString("SelectToUpload", "Select to upload");
        public static string UploadSchedule = GetString("UploadSchedule", "Upload schedule");

        public static string UploadScheduleImmediately = GetString("UploadScheduleImmediately", "Immediately (via default transport)");
        /// <summary>
        /// The fifteen-minute window exists only in the text; nothing here measures it.
        /// </summary>
        public static string DiagnosticConfigHelpText = GetString("DiagnosticConfigHelpText",
            "The update will only take effect if the asset connects to the server within 15 minutes of this request. The updated odometer and engine hours will not be visible until the update has taken effect.");
        public static string Upload = GetString("Upload", "Upload");
        public static string NoMobileDeviceType = GetString("NoMobileDeviceType", "No Mobile Device Type");
        public static string SetEngineHoursLabel = GetString("SetEngineHoursLabel", "Set engine hours to (hrs)");

        public static string CurrentEngineHours = GetString("CurrentEngineHours", "Current engine hours: {0} {1}");

        public static string EmptyEnginePlaceholder = GetString("EmptyEnginePlaceholder", "Add engine hours");
        public static string LowerEngineHrsValue = GetString("LowerEngineHrsValue", "Please note, the updated engine hours is lower than the previous engine hours value.");
        public static string LowerOdoEngValue = GetString("LowerOdoEngValue", "Please note, the updated odometer and engine hours values are lower than the previous odometer and engine hours values.");
        public static string INVENTORY = GetString("INVENTORY", "INVENTORY");

        public static string PERIPHERALS = GetString("PERIPHERALS", "PERIPHERALS");
        public static string AddNewItem = GetString("AddNewItem", "Add new item");
        /// <summary>
        /// The fallback ends with a tab character. A translation should keep it to keep the same
        /// spacing.
        /// </summary>
        public static string EditSerialNumber = GetString("EditSerialNumber", "Edit serial number\t");

        public static string MOBILEDEVICE = GetString("MOBILEDEVICE", "MOBILE DEVICE");
        public static string Item = GetString("Item", "ITEM");
        public static string QTY = GetString("QTY", "QTY");

        /// <summary>
        /// IsGreyedOut and IsNotGreyedOut differ only by "NOT", with "IS" capitalised in both.
        /// </summary>
        public static string IsGreyedOut = GetString("IsGreyedOut", "Item IS Greyed Out");
        public static string IsNotGreyedOut = GetString("IsNotGreyedOut", "Item IS NOT Greyed Out");
        public static string QuantityIsUpdating = GetString("QuantityIsUpdating", "Updating item quantity...");
        public static string RemovingInventoryItem = GetString("RemovingInventoryItem", "Removing Item ...");


        //Login change
        public static string LoginSelectionInstruction = GetString("loginSelection", "Please select the credentials you would like to use to login.");
        public static string SalesForceUser = GetString("SalesForceUser", "Salesforce user");
        public static string PriratorUser = GetString("PriratorUser", "PriraTor user");

        //One asset selection change
        public static string AssetSearch = GetString("AssetSearch", "Please enter an asset registration number, asset description or asset ID in the search bar.");
        public static string AssetSelectTitle = GetString("AssetSelectTitle", "Select the correct asset");
        /// <summary>
        /// The fallback ends with ": " so an ID can follow directly.
        /// </summary>
        public static string AssetIdLabelText = GetString("AssetIdLabelText", "Asset ID: ");

        //New Login and Switching mechanism
        public static string AssetsSearchViewTitle = GetString("AssetsSearchViewTitle", "Assets");
        public static string NoneSelectedLabel = GetString(nameof(NoneSelectedLabel), "None selected");
        public static string SelectionViewTitle = GetString(nameof(SelectionViewTitle), "Selections");
        public static string OrganisationsSelectionViewTitle = GetString(nameof(OrganisationsSelectionViewTitle), "Organisations");
        public static string SitesSelectionViewTitle = GetString(nameof(SitesSelectionViewTitle), "Sites");
        public static string SelectionAsset = GetString(nameof(SelectionAsset), "Asset");
        /// <summary>
        /// Same fallback "Assets" as AssetsSearchViewTitle, under a different key.
        /// </summary>
        public static string AssetsSelectionViewTitle = GetString(nameof(AssetsSelectionViewTitle), "Assets");

        public static string NoAssetFound = GetString("NoAssetFound", "No asset found.");
        public static string OrgNotSelected = GetString("OrgNotSelected", "Please select an organisation");
        public static string SelectionOrg = GetString("SelectionOrg", "Organisation");
        public static string SelectionSite = GetString("SelectionSite", "Site");
        public static string SelectionIMEI = GetString("SelectionIMEI", "IMEI");
        public static string SiteNotSelected = GetString("SiteNotSelected", "Please select a site");
        public static string AssetDetails = GetString("AssetDetails", "Asset Details");

        //Login change in new Asset Search
        public static string SalesForceSignInText = GetString("SalesForceSignInText", "Sign in as TechTool Salesforce user");
        public static string PriratorSignInText = GetString("PriratorSignInText", "Sign in as TechTool PriraTor user");

        //For Logout
        public static string ServerSelection = GetString("ServerSelection", "Server Selection");
        public static string Succeeded = GetString("Succeeded", "Succeeded");
        public static string Failed = GetString("Failed", "Failed");
        public static string PriraTorLogout = GetString("PriraTorLogout", "PriraTor Logout");
        public static string SalesForceLogout = GetString("SalesForceLogout", "Salesforce Logout");

        //For Login Service
        public static string TechToolPriraTorService = GetString("SalesForceLogout", "Salesforce Logout");

        /// <summary>
        /// ErrorOccurred and ErrorMessage further down have the same fallback under different keys,
        /// and GenericErrorOccurred at the top words the same idea differently.
        /// </summary>
        public static string ErrorOccurred = GetString("ErrorOccurred", "An error has occurred.");

        public static string UserTypeNotAllowed = GetString("UserTypeNotAllowed", "Account must be a Technician account to proceed. Please contact your administrator if you require access.");

        public static string LoginServerNotSupported = GetString("LoginServerNotSupported", "You have selected a server that does not support TechTool. Please reselect Server.");

        public static string LoginError = GetString("LoginError", "We have encountered a login error. Please contact support.");

        /// <summary>
        /// The fallback holds a "\n", which puts the advice to contact an administrator on a second
        /// line.
        /// </summary>
        public static string LoginErrorPasswordExpired = GetString("LoginErrorPasswordExpired", "Password has expired.\nPlease contact your administrator.");
        /// <summary>
        /// Lowercase and without a full stop, unlike LoginErrorPasswordExpired above, so it reads
        /// as a fragment rather than a full message.
        /// </summary>
        public static string PasswordExpired = GetString("PasswordExpired", "password has expired");

        /// <summary>
        /// This message and the four after it have identical fallbacks to Locked, Disabled,
        /// Unverified and Inactive further down. Those keys are separate, so a language can make a
        /// pair diverge.
        /// </summary>
        public static string AccountDisabled = GetString("AccountDisabled", "Your account has been disabled. Please contact your administrator.");
        public static string AccountInactive = GetString("AccountInactive", "Your account is inactive. Please contact your administrator.");
        public static string InvalidCredentials = GetString("InvalidCredentials", "You have provided invalid credentials. Please try again.");
        public static string AccountLocked = GetString("AccountLocked", "Your account has been locked. Please visit the web application and follow the forgot password process.");
        public static string AccountUnverified = GetString("AccountUnverified", "Your account is unverified. Please contact your administrator.");

        /// <summary>
        /// The seven validation messages from here to LoginNoPasswordNoServer cover every
        /// combination of a missing server, username and password: three singles, three pairs and
        /// one triple. Only LoginNoUsernameError and LoginNoPasswordError use their own names as
        /// keys. The other five use keys such as EnterUsernameServer, so language entries must use
        /// those keys.
        /// </summary>
        public static string LoginNoServer = GetString("LoginNoServerSelectedError", "Please select a server.");
        public static string LoginNoUsernameError = GetString("LoginNoUsernameError", "Please enter a username.");
        public static string LoginNoUserNoPassword = GetString("EnterUserNamePassword", "Please enter a username and password.");
        public static string LoginNoUserNoServer = GetString("EnterUsernameServer", "Please enter a username and select a server.");
        public static string LoginNoUserNoPasswordNoServer = GetString("EnterUserNamePasswordServer", "Please enter a username, password and select a server.");

        public static string LoginNoPasswordError = GetString("LoginNoPasswordError", "Please enter a password.");
        public static string LoginNoPasswordNoServer = GetString("EnterPasswordServer", "Please enter a password and select a server.");

        public static string LoginInvalidEmailError = GetString("LoginInvalidEmailError", "Please enter a valid email address.");
        public static string LoginInvalidEmailPasswordError = GetString("LoginInvalidEmailPasswordError", "Please enter a password and valid email address.");
        public static string LoginInvalidEmailPasswordServerError = GetString("LoginInvalidEmailPasswordError", "Please enter a password, valid email address and select a server.");
        public static string LoginInvalidEmailServerError = GetString("LoginInvalidEmailPasswordError", "Please enter a valid email address and select a server.");

        public static string ErrorMessage = GetString("ErrorMessage", "An error has occurred.");
        public static string LoginErrorServerListNoConnectivity = GetString("LoginErrorServerListNoConnectivity", "There is noo internet connection , can not fetch list of servers.\nCheck internet connection and try again.");

        public static string AuthenticateFailedTitle = GetString("AuthenticateFailedTitle", "Sign in error");
        public static string ValidateError_InvalidEmail = GetString("ValidateError_InvalidEmail", "Invalid Email");
        public static string ValidateError_UserNameBlank = GetString("ValidateError_UserNameBlank", "User name is blank.");
        public static string ValidateError_PasswordBlank = GetString("ValidateError_PasswordBlank", "Password is blank");
        public static string ValidateError_ServerBlank = GetString("ValidateError_ServerBlank", "Server is Blank");
        /// <summary>
        /// LoggedInAs and ToThe are pieces of one sentence. ToThe ends with a space, and LoggedInAs
        /// has none, so code joining them supplies its own spacing.
        /// </summary>
        public static string LoggedInAs = GetString("LoggedInAs", "Logged in as");
        /// <summary>
        /// The trailing space lets the next word follow directly.
        /// </summary>
        public static string ToThe = GetString("ToThe", "to the ");
        public static string AuthenticateServiceError = GetString("AuthenticateServiceError", "Tech Tool PriraTor Service is not working, please try again later and or contact your administrator.");
        public static string AuthenticateSuccess = GetString("AuthenticateSuccess", "Sign Succeeded.");
        public static string PriratorLoginSuccess = GetString("PriratorLoginSuccess", "PriraTor user Logged in.");

        public static string PriratorTemporaryPasswordLoginSuccess = GetString("PriratorTemporaryPasswordLoginSuccess", "PriraTor user Logged in with Temporary password.");
        public static string TemporaryPasswordExpired = GetString("TemporaryPasswordExpired", "Temporary Password has expired. Please contact your administrator.");
        /// <summary>
        /// Identical fallback to AccountLocked above, under key Locked. The same is true of
        /// Disabled, Unverified and Inactive below.
        /// </summary>
        public static string Locked = GetString("Locked", "Your account has been locked. Please visit the web application and follow the forgot password process.");
        public static string Disabled = GetString("Disabled", "Your account has been disabled. Please contact your administrator.");
        public static string AccountUnauthorised = GetString("AccountUnauthorised", "Your account is unauthorised. Please contact your administrator.");
        public static string Unverified = GetString("Unverified", "Your account is unverified. Please contact your administrator.");
        public static string Inactive = GetString("Inactive", "Your account is inactive. Please contact your administrator.");
        public static string AuthenticateResultUnknown = GetString("AuthenticateResultUnknown", "Unknown Authentication Failure. Please contact your administrator.");

        public static string BluetoothDevicesNotFound = GetString("BluetoothDevicesNotFound",
            "No devices were found. Would you like to search again?");
        public static string NoDevicesNotFound = GetString("NoDevicesNotFound",
            "No devices found");
        public static string SalesForceLogin = GetString("SalesForceLogin", "Salesforce User");
        public static string GallaRoManagerLogin = GetString("GallaRoManagerLogin", "Veltora Fleet Manager User");

        public static string SignInGallaRoManager = GetString("SignInGallaRoManager", "Sign in with Veltora Fleet Manager credentials");

        public static string SignInSalesforce = GetString("SignInSalesforce", "Sign in with Salesforce credentials");
        public static string DiagnosticsComplete = GetString("DiagnosticsComplete", "Diagnostics Complete");
        public static string SelectAnotherAsset = GetString("SelectAnotherAsset", "Would you like to select another asset?");
        /// <summary>
        /// The fallback ends with ": " so a device name can follow directly.
        /// </summary>
        public static string ConnectingToText = GetString("ConnectingToText", "Connecting to: ");
        /// <summary>
        /// The fallback has a line feed in the middle and ends with "IMEI: ", so an appended value
        /// lands on the second line after the label.
        /// </summary>
        public static string DeviceIMEI = GetString("DeviceIMEI", "Selected Asset IMEI   \n IMEI: ");
        public static string LogOutCallFailed = GetString("LogOutCallFailed", "Log out call failed");
        /// <summary>
        /// The fallback ends with ": " so a state value can be appended.
        /// </summary>
        public static string IOS_CBCentralManagerState = GetString("IOS_CBCentralManagerState", "Central Manager State: ");
        /// <summary>
        /// These reuse the keys of SalesForceLogin and GallaRoManagerLogin through nameof, so each
        /// pair always shows the same text.
        /// </summary>
        public static string SalesForceLoginUser = GetString(nameof(SalesForceLogin), "Salesforce User");
        public static string GallaRoManagerLoginUser = GetString(nameof(GallaRoManagerLogin), "Veltora Fleet Manager User");
        public static string TurnOnBluetooth = GetString(nameof(TurnOnBluetooth), "Turn on bluetooth to allow Veltora TechTool to connect to mobile device");
        /// <summary>
        /// {0} takes the asset or device that could not be reached. ConnectionToAssetLostText below
        /// uses the same single slot.
        /// </summary>
        public static string CouldNotConnectAssetText = GetString(nameof(CouldNotConnectAssetText), "Could not connect to {0}");
        public static string TryAgainPromptText = GetString(nameof(TryAgainPromptText), "Do you want to try again?");
        public static string ReconnectPromptText = GetString(nameof(ReconnectPromptText), "Would you like to reconnect?");
        public static string ConnectionToAssetLostText = GetString(nameof(ConnectionToAssetLostText), "Bluetooth connection to {0} lost");
        public static string BluetoothNotEnabledText = GetString(nameof(BluetoothNotEnabledText), "You are unable to continue because bluetooth is not enabled.");

        // The asset menu flow: asset search, asset menu, trips and events, IMEI assignment, comms logs,
        // configuration and firmware upload, change of site and photo, the asset's map.
        public static string AssetSearchTimeout = GetString(nameof(AssetSearchTimeout), "The asset search took too long. Please try again.");
        public static string NoIMEI = GetString(nameof(NoIMEI), "This asset's mobile device has no IMEI.");
        public static string FeatureNotAvailable = GetString(nameof(FeatureNotAvailable), "This feature is not available for this asset.");
        public static string TripsPageTitle = GetString(nameof(TripsPageTitle), "Trips");
        public static string TripInfoPageTitle = GetString(nameof(TripInfoPageTitle), "Trip Info");
        public static string TripHistoryInstructionsText = GetString(nameof(TripHistoryInstructionsText), "The latest trip of the selected asset.");
        public static string NoPositionFound = GetString(nameof(NoPositionFound), "No position found");
        /// <summary>
        /// EventLinkLabel and EventsPageTitle both fall back to "Events" but are separate keys.
        /// </summary>
        public static string EventLinkLabel = GetString(nameof(EventLinkLabel), "Events");
        public static string TachoLinkLabel = GetString(nameof(TachoLinkLabel), "Tacho");
        public static string InfoLinkLabel = GetString(nameof(InfoLinkLabel), "Info");
        public static string PlotLinkLabel = GetString(nameof(PlotLinkLabel), "Plot");
        public static string EventsPageTitle = GetString(nameof(EventsPageTitle), "Events");
        public static string ActiveEventsPageTitle = GetString(nameof(ActiveEventsPageTitle), "Active Events");
        public static string Duration = GetString(nameof(Duration), "Duration");
        public static string ReturnValue = GetString(nameof(ReturnValue), "Return value");
        public static string AssignImeiPageTitle = GetString(nameof(AssignImeiPageTitle), "Assign IMEI");
        public static string DeviceTypeLabel = GetString(nameof(DeviceTypeLabel), "Device type");
        public static string ImeiHelpText = GetString(nameof(ImeiHelpText), "Type the mobile device's IMEI or scan its QR code.");
        /// <summary>
        /// {0} is the number of digits an IMEI has.
        /// </summary>
        public static string ImeiMustBe15Numbers = GetString(nameof(ImeiMustBe15Numbers), "The IMEI must be {0} digits.");
        public static string NoQrCodeDetected = GetString(nameof(NoQrCodeDetected), "No IMEI found in the scanned code.");
        /// <summary>
        /// Six IMEI assignment outcomes from here to ImeiAssignedSuccessfully: failure, not
        /// assigned, already on this asset, no device with that IMEI, in use elsewhere, and
        /// success. NotDefined is the key for the not-assigned text.
        /// </summary>
        public static string AllocateIMEIFailedResult = GetString(nameof(AllocateIMEIFailedResult), "The IMEI could not be assigned. Please try again.");
        public static string NotDefined = GetString(nameof(NotDefined), "The IMEI was not assigned.");
        public static string AssetAlreadyAssignedIMEI = GetString(nameof(AssetAlreadyAssignedIMEI), "This IMEI is already assigned to this asset.");
        public static string AssetNotExist = GetString(nameof(AssetNotExist), "No mobile device with this IMEI exists.");
        public static string ImeiAlreadyInUse = GetString(nameof(ImeiAlreadyInUse), "This IMEI is in use by another asset.");
        public static string ImeiAssignedSuccessfully = GetString(nameof(ImeiAssignedSuccessfully), "IMEI assigned successfully.");
        public static string CommsLogPageTitle = GetString(nameof(CommsLogPageTitle), "Comms Log");
        public static string FirmwareSectionTitle = GetString(nameof(FirmwareSectionTitle), "Firmware");
        public static string ConfigSectionTitle = GetString(nameof(ConfigSectionTitle), "Configuration");
        /// <summary>
        /// Same fallback "Settings" as the Settings field near the top, under its own key.
        /// </summary>
        public static string SettingsSectionTitle = GetString(nameof(SettingsSectionTitle), "Settings");
        public static string OdometerSectionTitle = GetString(nameof(OdometerSectionTitle), "Odometer");
        public static string EngineHoursSectionTitle = GetString(nameof(EngineHoursSectionTitle), "Engine Hours");
        /// <summary>
        /// Item labels that pair with the section titles above: firmware, configuration, settings,
        /// odometer and engine hours.
        /// </summary>
        public static string FirmwarePackage = GetString(nameof(FirmwarePackage), "Firmware package");
        public static string ConfigurationFile = GetString(nameof(ConfigurationFile), "Configuration file");
        public static string SettingsFile = GetString(nameof(SettingsFile), "Settings file");
        public static string OdometerCommand = GetString(nameof(OdometerCommand), "Odometer command");
        public static string EngineHoursCommand = GetString(nameof(EngineHoursCommand), "Engine hours command");
        public static string ConfigurationDate = GetString(nameof(ConfigurationDate), "Configuration date");
        /// <summary>
        /// Compared with the first action the server offers for a configuration status, so it is the
        /// action's name as well as the button's text.
        /// </summary>
        public static string Compile = GetString(nameof(Compile), "Compile");
        public static string UploadConfig = GetString(nameof(UploadConfig), "Upload configuration");
        public static string CompileConfig = GetString(nameof(CompileConfig), "Compile configuration");
        public static string NotNow = GetString(nameof(NotNow), "Not now");
        public static string Immediately = GetString(nameof(Immediately), "Immediately");
        /// <summary>
        /// The prompt names two choices that match the Immediately and NotNow labels above. A
        /// translation should keep the wording of those labels in step with this sentence.
        /// </summary>
        public static string ConfigurationGroupCompileandUploadPrompt = GetString(nameof(ConfigurationGroupCompileandUploadPrompt), "Compile the configuration and upload it to the mobile device immediately, or compile it now and upload it later?");
        public static string UploadFirmwarePageTitle = GetString(nameof(UploadFirmwarePageTitle), "Upload Firmware");
        /// <summary>
        /// Preferred and current version labels, one key each.
        /// </summary>
        public static string PrefVersionLabel = GetString(nameof(PrefVersionLabel), "Preferred version");
        public static string CurVersionLabel = GetString(nameof(CurVersionLabel), "Current version");
        /// <summary>
        /// The preferred firmware version is appended to this text.
        /// </summary>
        public static string UploadPopup = GetString(nameof(UploadPopup), "Update the mobile device's firmware to version ");
        public static string ChangePhoto = GetString(nameof(ChangePhoto), "Change Photo");
        /// <summary>
        /// Camera and ChoosePhoto are the two options under the ChangePhoto title above.
        /// </summary>
        public static string Camera = GetString(nameof(Camera), "Camera");
        public static string ChoosePhoto = GetString(nameof(ChoosePhoto), "Choose Photo");
        /// <summary>
        /// The confirmation reads AreYouSure, the asset's description, To, then the new site's name.
        /// </summary>
        public static string AreYouSure = GetString(nameof(AreYouSure), "Are you sure you want to move ");
        public static string To = GetString(nameof(To), " to ");
        public static string ConfirmMoveAssetSite = GetString(nameof(ConfirmMoveAssetSite), "Move Asset");
        public static string AssetUpdateSiteError = GetString(nameof(AssetUpdateSiteError), "The asset's site could not be changed.");
        public static string AssetLocation = GetString(nameof(AssetLocation), "Asset Location");
        public static string DiagnoticsMap = GetString(nameof(DiagnoticsMap), "Diagnostics Map");
        /// <summary>
        /// Permission title and message; the message names camera and storage as the settings to
        /// allow.
        /// </summary>
        public static string DroidPermissionsTitle = GetString(nameof(DroidPermissionsTitle), "Permissions needed");
        public static string DroidPermissionsMessage = GetString(nameof(DroidPermissionsMessage), "To change the asset photo, allow the camera and storage in the phone's settings.");
        public static string NeedLocationServiceAccessText = GetString(nameof(NeedLocationServiceAccessText), "Location access is needed to find Bluetooth devices nearby.");
        /// <summary>
        /// Generic deny and allow labels, each under its own key.
        /// </summary>
        public static string DenyText = GetString(nameof(DenyText), "Deny");
        public static string AllowText = GetString(nameof(AllowText), "Allow");
    }
}

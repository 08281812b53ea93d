/*
 * Constant keys for matching API errors, grouped in the nested Api class. Each value is a
 * lowercase snake-case identifier, not readable message text, like the other error keys in this
 * code.
 */
namespace CalleTro.Matching.Exceptions.ExceptionMessages;

public static class ExceptionMessageKeys
{
    public static class Api
    {
        /// <summary>
        /// An identifier, not a message; changing a value changes the key that is handed on.
        /// </summary>
        public const string ApiErrorMatchingInvalidIpAddress = "api_error_matching_invalid_ip_address";
        public const string ApiErrorMatchingDeviceCommunicationError = "api_error_matching_device_communication_error";
        public const string ApiErrorMatchingCannotGetSerialNumberFromDevice = "api_error_matching_cannot_get_serial_number_from_device";
        public const string ApiErrorMatchingSerialNumberNotMatched = "api_error_matching_serial_number_not_matched";
        public const string ApiErrorMatchingNotAllAntennaBindingsUpdated = "api_error_matching_not_all_antenna_bindings_updated";
    }
}

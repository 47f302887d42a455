/*
 * Enum with two kinds of mobile exception: general and validation.
 */
namespace TechnicianTool.Mobile.Api.Shared.Exceptions
{
    public enum MobileExeceptionType
    {
        GeneralException,
        ValidationException
    }
}

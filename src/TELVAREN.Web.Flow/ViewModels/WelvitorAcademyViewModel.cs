/*
 * A process-wide static store of session tokens and ids. The id fields are one-element arrays, so
 * any code holding an array sees writes to its element 0.
 */
namespace TELVAREN.Web.Flow.ViewModels
{
    public static class WelvitorAcademyViewModel
    {
        public static string AccessToken;
        public static string NotificationToken;
        public static string[] ClassID = new string[1];
        public static string[] UserID = new string[1];
        public static string[] UserName = new string[1];
        public static string[] InstitutionID = new string[1];
    }
}

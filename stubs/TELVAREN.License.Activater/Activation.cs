// Stand-in for the licence library and its licence server: the server is out of reach, so no product is activated and every activation is refused.
namespace TELVAREN.License.Activater.Activation
{
    public static class Activation
    {
        public static bool IsProductActivated
        {
            get { return false; }
        }

        public static bool Activate(string activationCode, Contact contact, string hardwareId, object options)
        {
            return false;
        }
    }

    public class Contact
    {
        public string Orga { get; set; }
        public string Username { get; set; }
    }
}

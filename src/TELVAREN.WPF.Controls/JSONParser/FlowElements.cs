/*
 * Plain data holders for another user's pointer position, name and colour, and for a user's
 * details without a position. Colour is kept as a string.
 */
namespace TELVAREN.WPF.Controls.JSONParser
{
    public class MousePointerElements
    {
        public string UserId { get; set; }
        public string Name { get; set; }
        public string Color { get; set; }
        public double MouseX { get; set; }
        public double MouseY { get; set; }
    }

    public class UserChangedElements
    {
        public string UserId { get; set; }
        public string Name { get; set; }
        public string Color { get; set; }
    }
}

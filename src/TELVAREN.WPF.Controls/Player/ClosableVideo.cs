/*
 * A base class for closable video controls. The constructor stores the path and asks the subclass
 * for a placeholder. Close releases resources, runs the delete hook, detaches the control from a
 * parent Panel and raises Closed, in that order.
 */
using System;
using System.Windows.Controls;
using TELVAREN.WPF.Controls.Player.PlaceHolder;

namespace TELVAREN.WPF.Controls.Player
{
    public abstract class ClosableVideo : UserControl
    {
        protected ClosableVideo(string path)
        {
            Path = path;
            // This abstract call runs before the subclass constructor body, so it must not rely on
            // state set there.
            PlaceHolder = CreatePlaceHolder(path);
        }

        public event EventHandler Closed;

        public string Path { get; }

        public VideoPlaceHolder PlaceHolder { get; }

        public void Close()
        {
            Release();
            OnDeleted();
            (Parent as Panel)?.Children.Remove(this);
            Closed?.Invoke(this, EventArgs.Empty);
        }

        public virtual void Release()
        {
        }

        public virtual void OnDeleted()
        {
        }

        protected abstract VideoPlaceHolder CreatePlaceHolder(string path);
    }
}

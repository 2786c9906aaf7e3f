/*
 * Adds a bindable Context string to a Caliburn.Micro Screen, raising PropertyChanged through Set.
 */
using Caliburn.Micro;

namespace PeldaVex.LogView
{
    public class ContextualScreen : Screen
    {
        private string _context;
        public virtual string Context
        {
            get { return _context; }
            set { Set(ref _context, value); }
        }
    }
}

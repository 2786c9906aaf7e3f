/*
 * A Caliburn screen with a Context string that subclasses may override and that notifies bound
 * views when set.
 */
using Caliburn.Micro;

namespace PeldaVex.Common.ViewModels
{
    public class ContextualScreen : Screen
    {
        private string _context;

        public virtual string Context
        {
            get => _context;
            set => Set(ref _context, value);
        }
    }
}

/*
 * Stores a name that is fixed at construction and returns it from ToString, so the object displays
 * as its Name.
 */
namespace PeldaVex.LogView.Common
{
    public class clsTab
    {
        public clsTab(string name)
        {
            Name = name;
        }

        private string _Name;

        /// <summary>
        /// English text
        /// </summary>
        public string Name { get => _Name; private set => _Name = value; }

        /// <summary>
        /// Presented text
        /// </summary>
        /// <returns></returns>
        public override string ToString()
        {
            return _Name;
        }
    }
}

/*
 * Holds one register's graph series: its points, id, display name, series type, and the shown and
 * selected flags that notify the view. The copy constructor copies every property and puts the
 * points in a new collection. Adding or removing points on the copy leaves the source list
 * untouched, but both lists refer to the same DataPoint objects.
 */
using Caliburn.Micro;
using PeldaVex.LogView.Common;

namespace PeldaVex.LogView
{
    public class RegisterGraph : PropertyChangedBase
    {
        /// <summary>
        /// Only Register is set here: Values stays null, IsShown starts true and Selected false.
        /// </summary>
        public RegisterGraph(ClsRegister register)
        {
            Register = register;
            
        }

        /// <summary>
        /// The source's Values must be set, since the new collection is built from it.
        /// </summary>
        public RegisterGraph(RegisterGraph r)
        {
            r.MemberwiseClone();

            Id = r.Id;
            Name = r.Name;
            IsShown = r.IsShown;
            Selected = r.Selected;
            SeriesType = r.SeriesType;
            Register = r.Register;
            Values = new BindableCollection<DataPoint>(r.Values);
        }
        public ClsRegister Register { get; set; }
        private string _id;
        public string Id
        {
            get => _id;
            set => Set(ref _id, value);
        }
        private string _name;
        public string Name
        {
            get => _name;
            set => Set(ref _name, value);
        }

        /// <summary>
        /// New series start visible.
        /// </summary>
        private bool _isShown = true;
        public bool IsShown
        {
            get
            {
                return _isShown;
            }
            set
            {
                Set(ref _isShown, value);
            }
        }
        private bool _selected;
        public bool Selected
        {
            get
            {
                return _selected;
            }
            set
            {


                Set(ref _selected, value);
            }
        }
        public SeriesType SeriesType { get; set; }
        public BindableCollection<DataPoint> Values { get; set; }
        
    }
}

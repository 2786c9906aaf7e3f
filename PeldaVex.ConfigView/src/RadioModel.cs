/*
 * One radio choice for FlowSensorPositionViewModel: a name, a register value and an image. Only
 * Selected raises a change notification, through Set.
 */
using Caliburn.Micro;

namespace PeldaVex.ConfigView
{
    public class RadioModel : PropertyChangedBase
    {
        private FlowSensorPositionViewModel _parent;

        private bool _selected;
        public RadioModel(FlowSensorPositionViewModel parent)
        {
            _parent = parent;
        }

        public string Name { get;  set; }
        public decimal Value { get;  set; }
        public string Image { get;  set; }
        public bool Selected { get => _selected; set => Set(ref _selected, value); }
    }
}

namespace PeldaVex.Mobile.Common.Controls
{
	using System;
	using System.Threading;
	using System.Threading.Tasks;
	using Xamarin.Forms;
	using Xamarin.Forms.Xaml;


	/// <summary>
	/// A spinner control (used to indicate asynchronous activity).
	/// </summary>
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class Spinner : ContentView
	{
		/// <summary>
		/// Whether the spinner is spinning.
		/// </summary>
		public static readonly BindableProperty ShouldSpinProperty = BindableProperty.Create(
			nameof(Spinner.ShouldSpin),
			typeof(bool),
			typeof(Spinner),
			false,
			propertyChanged: Spinner.ShouldSpinChanged);

		/// <summary>
		/// The size of the spinner graphic.
		/// </summary>
		public static readonly BindableProperty SpinnerSizeProperty = BindableProperty.Create(
			nameof(Spinner.SpinnerSize),
			typeof(double),
			typeof(Spinner),
			48d,
			propertyChanged: Spinner.SpinnerSizeChanged);

		/// <summary>
		/// A cancellation token source used to start or stop the spin action.
		/// </summary>
		private CancellationTokenSource shouldSpinCancel = new CancellationTokenSource();

		/// <summary>
		/// The spinner starts still, since ShouldSpin defaults to false and that default does not
		/// raise the callback.
		/// </summary>
		public Spinner()
		{
			this.InitializeComponent();
		}

		/// <summary>
		/// The spin logic that is associated with the spinner.
		/// </summary>
		/// <returns>A task that completes once the spin has been cancelled.</returns>
		/// <param name="element">The element targeted for spin.</param>
		/// <param name="cancellation">A cancellation token for cancelling the spin asynchronously.</param>
		private async Task RotateElement(VisualElement element, CancellationToken cancellation)
		{
			// Cancellation is only checked between turns, so stopping lets the current turn
			// finish, up to 800 ms.
			while (!cancellation.IsCancellationRequested)
			{
				// One full turn every 800 ms with linear easing, so the joins between turns keep
				// an even speed.
				await element.RotateTo(360, 800, Easing.Linear);
				// Snap back to 0 with no animation, so the next turn again runs from 0 to 360;
				// while the rotation is left at 360, another RotateTo(360) has nothing to animate.
				await element.RotateTo(0, 0);
			}
		}

		/// <summary>
		/// A <see cref="Boolean"/>, serving as the binding property <see cref= "Boolean"/>
		/// whether or not the spinner is spinning.
		/// </summary>
		/// <value><c>true</c> if should spin; otherwise, <c>false</c>.</value>
		public bool ShouldSpin
		{
			get
			{
				return (bool)(this.GetValue(ShouldSpinProperty));
			}

			set
			{
				this.SetValue(ShouldSpinProperty, value);
			}
		}

		/// <summary>
		/// Callback to react to a new value of ShouldSpin (i.e. to start or stop spinning).
		/// </summary>
		/// <param name="instance">The spinner.</param>
		/// <param name="oldValue">The old value.</param>
		/// <param name="newValue">The new value.</param>
		private static void ShouldSpinChanged(
			BindableObject instance,
			object oldValue,
			object newValue)
		{
			// Because our static property callback needs to access an instance value (specifically the instance-specific
			// shouldSpinCancel), we have to cast the bindable object to the spinner we are trying to change.
			var self = instance as Spinner;

			if ((bool)newValue)
			{
				// Each start gets a fresh source, because a cancelled source stays cancelled and
				// would end the new loop at once.
				self.shouldSpinCancel = new CancellationTokenSource();

				Task.Run(() => self.RotateElement(self.spinMe, self.shouldSpinCancel.Token));
			}
			else
			{
				// This only requests the stop; the loop ends after its current turn.
				self.shouldSpinCancel.Cancel();
			}
		}

		/// <summary>
		/// A <see cref="Double"/>, serving as the binding <see cref="SpinnerSize"/>, that indicates
		/// the size of the spinner graphic.
		/// </summary>
		/// <value>The size of the spinner.</value>
		public double SpinnerSize
		{
			get
			{
				return (double)(this.GetValue(SpinnerSizeProperty));
			}

			set
			{
				this.SetValue(SpinnerSizeProperty, value);
			}
		}

		/// <summary>
		/// Callback to react to a new value of SpinnerSize.
		/// </summary>
		/// <param name="instance">The spinner.</param>
		/// <param name="oldValue">The old value.</param>
		/// <param name="newValue">The new value.</param>
		private static void SpinnerSizeChanged(
			BindableObject instance,
			object oldValue,
			object newValue)
		{
			var self = instance as Spinner;

			// This runs only when the value changes, so the default of 48 never reaches the image
			// until a different size is set.
			self.spinMe.HeightRequest = (double)newValue;
			self.spinMe.WidthRequest = (double)newValue;
		}
	}
}

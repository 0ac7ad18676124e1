/*
 * Holds bindable float selections for a set of preset colors and one custom color, all starting at
 * zero. Each property setter stores the value and raises PropertyChanged through the base class,
 * so views bound to any one of them are told to refresh.
 */
using Priravex.BusinessLibrary.Mesh;
using Xamarin.Forms;

namespace Priravex.ViewModel
{
	public class ColorFixeViewModel : BaseViewModel
	{
		/// <summary>
		/// These backing fields are public; a value written to them directly raises no
		/// PropertyChanged, so bound views only see changes made through the properties.
		/// </summary>
		public float _selectionRed;
		public float _selectionGreen;
		public float _selectionBlue;

		public float _selectionYellow;
		public float _selectionLightBlue;
		public float _selectionPurple;
		public float _selectionWhite;
		public float _selectionPink;

	    /// <summary>
	    /// Backing field for the custom color selection, kept apart from the fixed presets above.
	    /// </summary>
	    public float _selectionCustomColor;

		public float SelectionRed
		{
			get
			{
				return _selectionRed;
			}
			set
			{
				_selectionRed = value;
				// RaisePropertyChanged is called with no name, so every bound property of this
				// view model is signalled, not only this one.
				RaisePropertyChanged();
			}
		}

		public float SelectionGreen
		{
			get
			{
				return _selectionGreen;
			}
			set
			{
				_selectionGreen = value;
				RaisePropertyChanged();
			}
		}

		public float SelectionBlue
		{
			get
			{
				return _selectionBlue;
			}
			set
			{
				_selectionBlue = value;
				RaisePropertyChanged();
			}
		}

		public float SelectionYellow
		{
			get
			{
				return _selectionYellow;
			}
			set
			{
				_selectionYellow = value;
				RaisePropertyChanged();
			}
		}

		public float SelectionLightBlue
		{
			get
			{
				return _selectionLightBlue;
			}
			set
			{
				_selectionLightBlue = value;
				RaisePropertyChanged();
			}
		}

		public float SelectionPurple
		{
			get
			{
				return _selectionPurple;
			}
			set
			{
				_selectionPurple = value;
				RaisePropertyChanged();
			}
		}

		public float SelectionWhite
		{
			get
			{
				return _selectionWhite;
			}
			set
			{
				_selectionWhite = value;
				RaisePropertyChanged();
			}
		}

		public float SelectionPink
		{
			get
			{
				return _selectionPink;
			}
			set
			{
				_selectionPink = value;
				RaisePropertyChanged();
			}
		}

	    public float SelectionCustomColor
	    {
	        get
	        {
	            return _selectionCustomColor;
	        }
	        set
	        {
	            _selectionCustomColor = value;
				RaisePropertyChanged();
	        }
	    }

		/// <summary>
		/// Each property is set through its setter, raising PropertyChanged nine times; the fields
		/// already default to zero, and no handler can be attached yet while the constructor runs.
		/// </summary>
		public ColorFixeViewModel()
		{
			SelectionRed = 0;
			SelectionGreen = 0;
			SelectionBlue = 0;

			SelectionYellow = 0;
			SelectionLightBlue = 0;
			SelectionPurple = 0;
			SelectionWhite = 0;
			SelectionPink = 0;

		    SelectionCustomColor = 0;
		}
	}
}

/*
 * Base for view models: change notification and an overridable Dispose.
 */
using System;
using System.ComponentModel;

namespace Priravex.ViewModel
{
	public class BaseViewModel : INotifyPropertyChanged, IDisposable
	{
		/// <summary>
		/// With no argument the event carries a null name, which bindings treat as every property
		/// changed.
		/// </summary>
		public void RaisePropertyChanged(string propertyName = null)
		{
			if (PropertyChanged != null)
				PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
		}

		public event PropertyChangedEventHandler PropertyChanged;

		public virtual void Dispose()
		{
			
		}
	}
}

/*
 * Chooses the animation effects a single device or a group can use. A single device with X1
 * support, or a group with no V2 member, gets every effect whose Version is at most the device's
 * Version, each cloned with its parameters filtered the same way. Otherwise the effects flagged V2
 * are used. For any other device type Effects stays null.
 */
using System.Collections.Generic;
using System.Linq;
using Priravex.BusinessLibrary.Animation;
using Priravex.BusinessLibrary.Animation.Meta;
using Priravex.BusinessLibrary.Devices;

namespace Priravex.ViewModel
{
	public class ColorAnimatedViewModel : BaseViewModel
	{
		List<BusinessLibrary.Animation.Meta.Effect> _effects;

		public List<BusinessLibrary.Animation.Meta.Effect> Effects
		{
			get
			{
				return _effects;
			}
			set
			{
				_effects = value;
				RaisePropertyChanged();
			}
		}

		public ColorAnimatedViewModel(Device device)
		{
			if (device is SingleDevice)
			{
				if (device.SupportX1())
				{
					// X1 effects

					// Filter animation with compatible version

					var newEffects = new List<BusinessLibrary.Animation.Meta.Effect>();

					// Parameters filter
					foreach (var effect in Animation.Effects.FindAll(item => item.Version <= device.Version))
					{
						// Example: device Version 2 and parameters at versions 1, 3, 2 keep the
						// first and third, which are written in order into slots 0 and 1 of the
						// clone's parameters.
						var parameters = effect.parameters.Where(p => p.Version <= device.Version);
						var newEffect = effect.Clone();

						var index = 0;
						foreach (var parameter in parameters)
						{
							newEffect.parameters[index] = parameter;
							index++;
						}

						newEffects.Add(newEffect);
					}

					Effects = newEffects;
				}
				else
				{
					// Without X1 support a single device gets only the V2-flagged effects, with no
					// version filter.
					Effects = Animation.Effects.FindAll(item => item.V2);
				}
			}
			else if (device is GroupDevice)
			{
				// A group is judged by whether DeviceManager finds a V2 device among its members,
				// not by the group's own X1 support.
				if (!DeviceManager.GetInstance().GroupContainV2Device(device.DeviceId))
				{
					// X1 effects

					// Filter animation with compatible version

					var newEffects = new List<BusinessLibrary.Animation.Meta.Effect>();

					// Parameters filter
					foreach (var effect in Animation.Effects.FindAll(item => item.Version <= device.Version))
					{
						// Same parameter filter as the single-device case, against the group's
						// Version.
						var parameters = effect.parameters.Where(p => p.Version <= device.Version);
						var newEffect = effect.Clone();

						var index = 0;
						foreach (var parameter in parameters)
						{
							newEffect.parameters[index] = parameter;
							index++;
						}

						newEffects.Add(newEffect);
					}

					Effects = newEffects;
				}
				else
				{
					Effects = Animation.Effects.FindAll(item => item.V2);
				}
			}
		}
	}
}

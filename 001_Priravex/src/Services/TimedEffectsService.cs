/*
 * Holds the editing state shared by the special-day and weekly schedule screens. One shared
 * instance keeps a collection of special-day view models, a dictionary of weekly view models keyed
 * by day index, and the slot currently being edited in each. TimedEffectMode picks which of those
 * two slots SetTimedEffect writes to, so callers set the mode and the matching current slot first.
 * Byte packets read back from a device go through SetRetrievedEffect or SetRetrievedWeeklyEffect,
 * which find their target from the first byte and rebuild the effect from the next five. Every
 * path then applies the same rule that turns the effect code into button visibility and a display
 * color.
 */
using Priravex.BusinessLibrary.Devices;
using Priravex.BusinessLibrary.Mesh;
using Priravex.Tools;
using Priravex.ViewModel;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using Xamarin.Forms;
using Effect = Priravex.BusinessLibrary.Devices.Effect;

namespace Priravex.Services
{
    /// <summary>
    /// Reached only through Instance, because the constructor is private.
    /// </summary>
    public class TimedEffectsService
    {
        /// <summary>
        /// Mode du service d'effets temporisés
        /// </summary>
        public TimedEffectMode TimedEffectMode;

        /// <summary>
        /// Jour calendaire cible
        /// </summary>
        public SpecialDayViewModel currentSlot;
        /// <summary>
        /// Jour calendaire hebdomadaire cible
        /// </summary>
        public WeeklyViewModel currentWeeklySlot;

        private static TimedEffectsService instance
;

        public static TimedEffectsService Instance
        {
            get
            {
                // Created on first access and reused afterwards, so every caller shares the same
                // collections and current slots.
                if (instance == null)
                {
                    instance = new TimedEffectsService();
                }

                return instance;
            }
        }

        /// <summary>
        /// Jours spéciaux
        /// </summary>
        private ObservableCollection<Priravex.ViewModel.SpecialDayViewModel> specialDays = new ObservableCollection<ViewModel.SpecialDayViewModel>();

        /// <summary>
        /// Jours hebdomadaires
        /// </summary>
        private Dictionary<int, Priravex.ViewModel.WeeklyViewModel> weeklyDays = new Dictionary<int, ViewModel.WeeklyViewModel>();

        /// <summary>
        /// Raised only by SetCurrentWeeklyDay, and only when the requested index exists.
        /// ReinitWeeklyCalendar rebuilds the dictionary without raising it.
        /// </summary>
        public System.EventHandler<EventArgs> onWeeklyDictionaryChanged;

        private TimedEffectsService()
        {
        }

        /// <summary>
        /// Discards all weekly entries and rebuilds keys 0 through 6, each with a simple white
        /// effect, the color button shown and the animation button hidden. weeklyDays starts empty
        /// and both SetRetrievedWeeklyEffect and SetCurrentWeeklyDay ignore missing keys, so this
        /// must run before either of them does anything.
        /// </summary>
        public void ReinitWeeklyCalendar()
        {
            currentWeeklySlot = null;
            // Clearing first is required because Dictionary.Add throws on a duplicate key, and
            // keys 0 to 6 would already exist on a second call.
            weeklyDays.Clear();
            for (int i = 0; i < 7; i++)
            {
                WeeklyViewModel specialDayVM = new WeeklyViewModel();
                specialDayVM.ShowAnimButton = false;
                specialDayVM.ShowColorButton = true;
                specialDayVM.AssociatedEffect = Effect.GetEffect(Effect.Type.SIMPLE_COLOR, BusinessLibrary.Mesh.BasicColor.WHITE);
                specialDayVM.MyColor = Color.FromHex(Priravex.BusinessLibrary.ColorPreset.FullWhite);
                weeklyDays.Add(i, specialDayVM);
            }
            // Leaves currentWeeklySlot pointing at a real entry rather than null once the rebuild
            // ends.
            currentWeeklySlot = weeklyDays.Values.First();
        }

        /// <summary>
        /// Stores the effect on the slot chosen by TimedEffectMode and refreshes that slot's
        /// buttons and color; any other mode is ignored. The chosen slot must be non-null, or the
        /// first assignment throws a NullReferenceException.
        /// </summary>
        public void SetTimedEffect(Effect effect)
        {
            switch (TimedEffectMode)
            {
                case TimedEffectMode.SpecialDay:
                    currentSlot.AssociatedEffect = effect;
                    // For code 32 the three parameter values become the red, green and blue
                    // channels; params 255, 128, 0 give Color.FromRgb(255, 128, 0).
                    if (effect.CurrentEffect == 32)
                    {
                        currentSlot.ShowAnimButton = false;
                        currentSlot.ShowColorButton = true;
                        currentSlot.MyColor = Color.FromRgb((int)effect.Param_1.Value, (int)effect.Param_2.Value, (int)effect.Param_3.Value);
                    }
                    else if (effect.CurrentEffect == 16)
                    {
                        currentSlot.ShowAnimButton = false;
                        currentSlot.ShowColorButton = true;
                        // For code 16 only Param_2 matters, and getColorFromEffect maps it to a
                        // preset color.
                        currentSlot.MyColor = getColorFromEffect(effect);
                    }
                    else
                    {
                        // Any other code shows the animation button instead. MyColor is left
                        // unchanged, so the slot keeps its previous color.
                        currentSlot.ShowAnimButton = true;
                        currentSlot.ShowColorButton = false;
                    }
                    break;
                // Applies the same code-to-display rule as the special-day branch, to the weekly
                // slot.
                case TimedEffectMode.WeeklySchedule:
                    currentWeeklySlot.AssociatedEffect = effect;
                    if (effect.CurrentEffect == 32)
                    {
                        currentWeeklySlot.ShowAnimButton = false;
                        currentWeeklySlot.ShowColorButton = true;
                        currentWeeklySlot.MyColor = Color.FromRgb((int)effect.Param_1.Value, (int)effect.Param_2.Value, (int)effect.Param_3.Value);
                    }
                    else if (effect.CurrentEffect == 16)
                    {
                        currentWeeklySlot.ShowAnimButton = false;
                        currentWeeklySlot.ShowColorButton = true;
                        currentWeeklySlot.MyColor = getColorFromEffect(effect);
                    }
                    else
                    {
                        currentWeeklySlot.ShowAnimButton = true;
                        currentWeeklySlot.ShowColorButton = false;
                    }
                    break;
                default:
                    break;
            }
        }
        /// <summary>
        /// Returns the live collection, so changes made by SetRetrievedEffect show up for anyone
        /// bound to it.
        /// </summary>
        public ObservableCollection<SpecialDayViewModel> GetSpecialDays()
        {
            return this.specialDays;
        }

        public void SetSpecialDays(ObservableCollection<SpecialDayViewModel> value)
        {
            // Replaces the reference rather than copying items, so later SetRetrievedEffect calls
            // search only this newly assigned collection.
            this.specialDays = value;
        }

        /// <summary>
        /// Compares Param_2 with each BasicColor value cast to byte. For WHITE and YELLOW,
        /// effect.V2 picks the plain preset when true and the X1 preset when false. Any value
        /// without a case gets the same Red preset as RED.
        /// </summary>
        private Color getColorFromEffect(Effect effect)
        {
            switch (effect.Param_2.Value)
            {
                case (byte)BasicColor.BLUE:
                    return Color.FromHex(Priravex.BusinessLibrary.ColorPreset.Blue);
                case (byte)BasicColor.GREEN:
                    return Color.FromHex(Priravex.BusinessLibrary.ColorPreset.Green);
                case (byte)BasicColor.LIGHT_BLUE:
                    return Color.FromHex(Priravex.BusinessLibrary.ColorPreset.LightBlue);
                case (byte)BasicColor.PINK:
                    return Color.FromHex(Priravex.BusinessLibrary.ColorPreset.Pink);
                case (byte)BasicColor.PURPLE:
                    return Color.FromHex(Priravex.BusinessLibrary.ColorPreset.Purple);
                case (byte)BasicColor.RED:
                    return Color.FromHex(Priravex.BusinessLibrary.ColorPreset.Red);
                case (byte)BasicColor.WHITE:
                    if (effect.V2)
                    {
                        return Color.FromHex(Priravex.BusinessLibrary.ColorPreset.FullWhite);
                    }
                    else
                    {
                        return Color.FromHex(Priravex.BusinessLibrary.ColorPreset.FullWhiteX1);
                    }
                case (byte)BasicColor.YELLOW:
                    if (effect.V2)
                    {
                        return Color.FromHex(Priravex.BusinessLibrary.ColorPreset.Yellow);
                    }
                    else
                    {
                        return Color.FromHex(Priravex.BusinessLibrary.ColorPreset.YellowX1);
                    }
                default:
                    return Color.FromHex(Priravex.BusinessLibrary.ColorPreset.Red);
            }
        }

        /// <summary>
        /// Mets a jour la liste de SpecialDayVM avec les données récupérées
        /// </summary>
        /// <param name="data"></param>
        public void SetRetrievedEffect(byte[] data)
        {
            // Subtracts 94 in total from the first byte; for example, data[0] = 100 gives index 6.
            // Every special day with that Index is updated, and none is if nothing matches. The
            // array needs at least six bytes, or the indexing further down throws
            // IndexOutOfRangeException.
            int storageIndex = data[0] - 87 - 7;
            foreach (SpecialDayViewModel specialDay in specialDays.Where(item => item.SpecialDay.Index == storageIndex))
            {
                // Builds a new Effect from the code in data[1] and four unnamed, untyped
                // parameters taken from data[2] to data[5], replacing the old object instead of
                // changing it.
                specialDay.AssociatedEffect = new Effect(data[1],
                                                                            new BusinessLibrary.Devices.EffectParam(String.Empty, BusinessLibrary.Devices.EffectParam.Type.NONE, data[2]),
                                                                            new BusinessLibrary.Devices.EffectParam(String.Empty, BusinessLibrary.Devices.EffectParam.Type.NONE, data[3]),
                                                                            new BusinessLibrary.Devices.EffectParam(String.Empty, BusinessLibrary.Devices.EffectParam.Type.NONE, data[4]),
                                                                            new BusinessLibrary.Devices.EffectParam(String.Empty, BusinessLibrary.Devices.EffectParam.Type.NONE, data[5]), String.Empty);
                // Applies the same code 32, code 16 and fallback display rule as SetTimedEffect.
                if (specialDay.AssociatedEffect.CurrentEffect == 32)
                {
                    specialDay.ShowAnimButton = false;
                    specialDay.ShowColorButton = true;
                    specialDay.MyColor = Color.FromRgb((int)specialDay.AssociatedEffect.Param_1.Value, (int)specialDay.AssociatedEffect.Param_2.Value, (int)specialDay.AssociatedEffect.Param_3.Value);
                }
                else if (specialDay.AssociatedEffect.CurrentEffect == 16)
                {
                    specialDay.ShowAnimButton = false;
                    specialDay.ShowColorButton = true;
                    specialDay.MyColor = getColorFromEffect(specialDay.AssociatedEffect);
                }
                else
                {
                    specialDay.ShowAnimButton = true;
                    specialDay.ShowColorButton = false;
                }
            }
        }

        /// <summary>
        /// Mets a jour la liste de WeeklyVM avec les données récupérées
        /// </summary>
        /// <param name="data"></param>
        public void SetRetrievedWeeklyEffect(byte[] data)
        {
            // Subtracts only 87 here. First bytes 87 to 93 map to weekly keys 0 to 6, while
            // special-day indices 0 and up start at byte 94, so the two ranges do not overlap.
            // Example: data[0] = 90 gives key 3.
            int storageIndex = data[0] - 87;
            WeeklyViewModel weeklyday;
            // A key outside the seven built by ReinitWeeklyCalendar makes the packet be ignored
            // without any error.
            if (weeklyDays.TryGetValue(storageIndex, out weeklyday))
            {
                weeklyday.AssociatedEffect = new Effect(data[1],
                                                                            new BusinessLibrary.Devices.EffectParam(String.Empty, BusinessLibrary.Devices.EffectParam.Type.NONE, data[2]),
                                                                            new BusinessLibrary.Devices.EffectParam(String.Empty, BusinessLibrary.Devices.EffectParam.Type.NONE, data[3]),
                                                                            new BusinessLibrary.Devices.EffectParam(String.Empty, BusinessLibrary.Devices.EffectParam.Type.NONE, data[4]),
                                                                            new BusinessLibrary.Devices.EffectParam(String.Empty, BusinessLibrary.Devices.EffectParam.Type.NONE, data[5]), String.Empty);
                // Applies the same display rule as SetTimedEffect, to the weekly entry that was
                // found.
                if (weeklyday.AssociatedEffect.CurrentEffect == 32)
                {
                    weeklyday.ShowAnimButton = false;
                    weeklyday.ShowColorButton = true;
                    weeklyday.MyColor = Color.FromRgb((int)weeklyday.AssociatedEffect.Param_1.Value, (int)weeklyday.AssociatedEffect.Param_2.Value, (int)weeklyday.AssociatedEffect.Param_3.Value);
                }
                else if (weeklyday.AssociatedEffect.CurrentEffect == 16)
                {
                    weeklyday.ShowAnimButton = false;
                    weeklyday.ShowColorButton = true;
                    weeklyday.MyColor = getColorFromEffect(weeklyday.AssociatedEffect);
                }
                else
                {
                    weeklyday.ShowAnimButton = true;
                    weeklyday.ShowColorButton = false;
                }
            }
        }

        /// <summary>
        /// Permet de mettre à jour le jour calendaire actuellement affiché
        /// </summary>
        /// <param name="index"></param>
        public void SetCurrentWeeklyDay(int index)
        {
            // An unknown index changes nothing and raises no event.
            if (weeklyDays.ContainsKey(index))
            {
                currentWeeklySlot = weeklyDays[index];
                // Raised after the slot has been switched, so handlers that read currentWeeklySlot
                // see the new day.
                onWeeklyDictionaryChanged?.Invoke(this, new EventArgs());
            }
        }
    }
}

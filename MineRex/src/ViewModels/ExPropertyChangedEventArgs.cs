/*
 * Property change event data with a flag that tells listeners whether the event is for the
 * property that actually changed. ViewModelBase.OnPropertyChanged sends one of these for every
 * public property, and sets SourceProperty true only for the name that was passed in.
 */
using System.Linq;

namespace MineRex.ViewModels
{
    /// <summary>
    /// PropertyChangedEventArgs with an additional property Origin to mark a change raised by property or triggered by the SetValue of the property.
    /// </summary>
    public class ExPropertyChangedEventArgs : System.ComponentModel.PropertyChangedEventArgs
    {
        /// <summary>
        /// Indicate the a change is raised from the property or from the field
        /// </summary>
        public bool SourceProperty { get; private set; }

        /// <summary>
        /// Initializes a new instance of the ExPropertyChangedEventArgs class.
        /// </summary>
        /// <param name="propertyName">The name of the property that changed.</param>
        /// <param name="sourceProperty">Indicates if the originating call for this event is from the property</param>
        public ExPropertyChangedEventArgs(string propertyName, bool sourceProperty = false)
          : base(propertyName)
        {
            // False by default, so code that does not pass the flag sends events marked as not
            // coming from the changed property.
            SourceProperty = sourceProperty;
        }
    }
}

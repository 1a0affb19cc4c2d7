/*
 * A value that a view could not push into its view model (a binding that threw), as the view
 * reports it: the data item's text, the property's friendly name and the error text. Key joins
 * the first two, so one entry stands per data item and property.
 */
namespace MineRex
{
    public class UIValidationError
    {
        public UIValidationError(string dataItemName, string propertyName, string errorMessage)
        {
            DataItemName = dataItemName;
            PropertyName = propertyName;
            ErrorMessage = errorMessage;
        }

        public string DataItemName { get; private set; }
        public string PropertyName { get; private set; }
        public string ErrorMessage { get; private set; }

        public string Key
        {
            get { return DataItemName + "." + PropertyName; }
        }
    }
}

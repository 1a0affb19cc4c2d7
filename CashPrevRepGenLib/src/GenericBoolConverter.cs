using System;
using System.Windows.Data;
using MineRex;

namespace CashPrevRepGenLib
{
    public class GenericBoolConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            var parmVal = parameter as GenBoolConvExtension;  //parameter would be any class that inherits from GenBoolConvExtension
            if (!(value is bool))
                if (value == null)                  return parmVal.OnFalse;
                else
                {                  if (value.GetType().IsValueType)
                  {                                //an example of how you might want to interpret a value
                      if (value.Equals(0))         return parmVal.OnFalse;
                      else                        return parmVal.OnTrue;
                  }
                  return parmVal.OnTrue;
                }        //ordinary. it's going to be true if it's something
            if (System.Convert.ToBoolean(value)) return parmVal.OnTrue;
            return parmVal.OnFalse;
        }

        public object ConvertBack(object value, Type targetType,
           object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}

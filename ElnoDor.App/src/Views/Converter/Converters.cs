using System.Globalization;
using SolroNex.Shared;

namespace ElnoDor.App.Views.Converter
{
    /// <summary>
    /// The call button shows only when the car has a phone number.
    /// </summary>
    public class CallButtonNullToBoolConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture) => value != null;

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture) => throw new NotSupportedException();
    }

    /// <summary>
    /// A label that names the phone number shows only when there is one.
    /// </summary>
    public class CallLabelNullToBoolConverter : CallButtonNullToBoolConverter
    {
    }

    /// <summary>
    /// The seller type's image, e.g. "seller_dealer"; Any has none.
    /// </summary>
    public class SellerTypeToImageConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture) =>
            value is EnumSellerType type && type != EnumSellerType.Any ? "seller_" + type.ToString().ToLowerInvariant() : null;

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture) => throw new NotSupportedException();
    }

    /// <summary>
    /// The listing site's image, e.g. "source_mobile"; Any has none.
    /// </summary>
    public class SourceTypeToImageConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture) =>
            value is EnumSource source && source != EnumSource.Any ? "source_" + source.ToString().ToLowerInvariant() : null;

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture) => throw new NotSupportedException();
    }
}

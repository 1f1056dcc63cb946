/*
 * Decodes the bound byte array into an Android Bitmap with BitmapFactory, reading the whole array
 * from offset zero.
 */
using System;
using System.Globalization;
using Android.Graphics;
using MvvmCross.Converters;

namespace Droid.Converters
{
    public class ByteArrayToImageValueConverter : MvxValueConverter<byte[]>
    {
        protected override object Convert(byte[] value, Type targetType, object parameter, CultureInfo culture)
        {
            return BitmapFactory.DecodeByteArray(value, 0, value.Length);
        }
    }
}

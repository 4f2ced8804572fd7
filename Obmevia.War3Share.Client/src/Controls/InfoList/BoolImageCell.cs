/*
 * Renders a boolean cell value as one of the two images in an ImagePair, using the subtype chosen
 * by the type argument.
 */
using System.Windows.Forms;
using System.ComponentModel;

using Obmevia.War3Share.Client.Properties;

namespace Obmevia.War3Share.Client.Controls.InfoList
{
    class BoolImageCell<T> : DataGridViewImageCell where T : ImagePair, new()
    {
        private readonly T instance;

        public BoolImageCell()
        {
            this.instance = new T();
        }

        /// <summary>
        /// A null value shows no image, false shows FalseImage and true shows TrueImage. A value
        /// that is not a boxed bool makes the unboxing cast throw InvalidCastException.
        /// </summary>
        protected override object GetFormattedValue(object value, int rowIndex, ref DataGridViewCellStyle cellStyle, TypeConverter valueTypeConverter, TypeConverter formattedValueTypeConverter, DataGridViewDataErrorContexts context)
        {
            if (value == null)
            {
                return null;
            }
            else if ((bool)value == false)
            {
                return instance.FalseImage;
            }
            else
            {
                return instance.TrueImage;
            }
        }
    }
}

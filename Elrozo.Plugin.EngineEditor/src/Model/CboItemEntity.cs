/*
 * Pairs a display object with a value object for one combo box entry; a list control shows
 * ToString, which returns the text.
 */
using DevExpress.XtraEditors.Controls;

namespace Elrozo.Plugin.EngineEditor.Model
{
    public class CboItemEntity
    {
        public int ID { get; set; }
        object _text = 0;
        public object Text
        {
            get
            {
                return _text;
            }

            set
            {
                _text = value;
            }
        }

        object _Value = "";

        public object Value
        {
            get
            {
                return _Value;
            }

            set
            {
                _Value = value;
            }
        }

        /// <summary>
        /// Text starts as the integer 0, so an item whose text was never set shows "0"; a null Text
        /// makes this call throw.
        /// </summary>
        public override string ToString()
        {
            return Text.ToString();
        }
    }
}

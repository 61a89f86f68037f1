/*
 * Pairs a BindProperty with display text and an optional column designation. Text is fixed at
 * construction, while ColumnMaped stays settable and starts as null with the two-argument
 * constructor.
 */
using System;

namespace NortaTia.View.XLSImport
{
    public class BindPair
    {
        public BindProperty Property;

        public BindPair(BindProperty _property, String _text, String _columnMaped)
        {
            Property = _property;
            Text = _text;
            ColumnMaped = _columnMaped;
        }

        public BindPair(BindProperty _property, String _text)
        {
            Property = _property;
            Text = _text;
            ColumnMaped = null;
        }

        public String Text { get; private set; }
        public String ColumnMaped { get; set; }
    }
}

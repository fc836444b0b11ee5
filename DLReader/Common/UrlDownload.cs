/*
 * Wraps one list of strings as a single download entry. The list is stored by reference, with no
 * checks on its contents or count.
 */
using System;
using System.Collections.Generic;

namespace DLReader.Common
{
    public class UrlDownload
    {
        private List<string> _item;
        public List<string> item
        {
            get { return _item; }
            set { _item = value; }
        }

        public UrlDownload(List< String> Item)
        {
            item = Item;
        }

    }
}

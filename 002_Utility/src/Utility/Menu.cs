/*
 * Renders a tab menu as an HTML list. Items are added in order, each with a value, a text and an
 * active flag kept at the same index in three parallel lists. CreateMenu writes one list item per
 * entry, and clicking it calls the page script DoPostBackTabselect with that item's value.
 */
using System.Collections.Generic;
using System.Text;

namespace ICON.Utilities
{
    public class Menu
    {
        StringBuilder menu;
        List<string> arrValue;
        List<string> arrText;
        List<bool> arrActive;
        public Menu()
        {
            menu = new StringBuilder();
            arrValue = new List<string>();
            arrText = new List<string>();
            arrActive = new List<bool>();
        }

        /// <summary>
        /// Appends to all three lists together so they stay the same length for CreateMenu's index
        /// loop.
        /// </summary>
        public void Add(string Value, string text, bool active)
        {
            arrValue.Add(Value);
            arrText.Add(text);
            arrActive.Add(active);

        }

        public string CreateMenu()
        {
            string strMenu = "";
            strMenu += "<ul>";
            for (int i = 0; i < arrText.Count; i++)
            {
                if (arrActive[i])
                {
                    // Active items take their class from CssClass_ListActive; if it was never set,
                    // the class attribute is empty.
                    strMenu += "<li class=\"" + CssClass_ListActive + "\"><a onclick=\"DoPostBackTabselect('" + arrValue[i] + "');\">" + arrText[i] + "</a></li>";
                }
                else
                {

                    strMenu += "<li><a onclick=\"DoPostBackTabselect('" + arrValue[i] + "');\">" + arrText[i] + "</a></li>";
                }
            }
            strMenu += "</ul>";
            return strMenu;
        }
        string CssClass_;
        string CssClass_ListActive_;

        public string CssClass
        {
            get
            {
                return CssClass_;
            }
            set
            {
                CssClass_ = value;
            }
        }

        public string CssClass_ListActive
        {
            get
            {
                return CssClass_ListActive_;
            }
            set
            {
                CssClass_ListActive_ = value;
            }
        }
    }
}

/*
 * Holds one data entry template: its group, image, mapping, name, URLs and optional HTML form
 * field names and login type.
 */
using Daldevel.Drawing;

namespace Daldevel.RemoteDesktopManager.Business
{
    public class DataEntryTemplate
    {
        public DataEntryTemplate(string name, string mapping, string url, DataEntryTemplateGroup groupType, Image image)
        {
            Group = groupType;
            Image = image;
            Mapping = mapping;
            Name = name;
            // The single URL is wrapped in a one-element array; the HTML field names and LoginType
            // keep their defaults until set.
            Urls = new[] { url };
        }

        public DataEntryTemplateGroup Group { get; set; }

        public string HtmlPasswordNameOrID { get; set; }

        public string HtmlSubmitNameOrID { get; set; }

        public string HtmlUserNameOrID { get; set; }

        public Image Image { get; set; }

        public DataEntryLoginType LoginType { get; set; }

        public string Mapping { get; set; }

        public string Name { get; set; }

        public string[] Urls { get; set; }
    }
}

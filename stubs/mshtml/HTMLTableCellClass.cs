// Stand-in for mshtml's table cell coclass (temporary declaration; the stand-in DOM follows).
namespace mshtml
{
    public class HTMLTableCellClass
    {
        public string innerText { get; set; }
    }
}

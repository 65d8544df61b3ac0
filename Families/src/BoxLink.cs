/*
 * Defines how a connecting line attaches to a box: left, top-left or bottom-left.
 */
namespace Families
{
  public class BoxLink
  {
    public enum LinkType { Left, TopLeft, BottomLeft }
    public LinkType LineType { get; set; }
  }
}

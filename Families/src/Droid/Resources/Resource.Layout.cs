#pragma warning disable 1591

namespace Families.Droid
{
	public partial class Resource
	{
		public partial class Layout
		{
			// aapt resource value: 0x7f0a0000
			public const int toolbar = 2131361792;
		}
	}
}

using UnityEngine;
using Xunit;

public class HelperTests
{
	[Fact]
	public void FormatNum_UsesThousandSteps ()
	{
		Assert.Equal ("1.5k", MyExtension.FormatNum (1500, 1));
		Assert.Equal ("2.5m", MyExtension.FormatNum (2500000, 1));
		Assert.Equal ("999.0ad", MyExtension.FormatNum (999000000000000000000000000m, 1));
		Assert.Equal ("1.0ae", MyExtension.FormatNum (1000000000000000000000000000m, 1));
		Assert.Equal ("12", MyExtension.FormatNum (12.4m, 1));
	}
}

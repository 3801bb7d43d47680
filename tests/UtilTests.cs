using System;
using Microsoft.Win32;
using Util;
using Xunit;

public class UtilTests
{
	[Fact]
	public void RegKey_ValueWrittenByOneInstanceIsReadByAnotherAndClosedKeyThrows()
	{
		RegKey writer = new RegKey(Registry.CurrentUser, @"Software\TelteRexTests", true);
		// The reader is opened before any write, so it must see values set through the other
		// instance.
		RegKey reader = new RegKey(Registry.CurrentUser, @"Software\TelteRexTests", false);
		writer.Set("Str", "abc");
		writer.Set("On", true);
		Assert.Equal("abc", reader.GetStr("Str"));
		Assert.True(reader.GetBool("On", false));
		Assert.Equal(7, reader.GetInt("Missing", 7));

		writer.DeleteValue("Str");
		Assert.Null(reader.GetStr("Str", null));

		writer.Close();
		// After Close, calls on that instance throw instead of reopening the key.
		Assert.Throws<RegKeyClosedException>(() => writer.Set("Str", 1));
	}
}

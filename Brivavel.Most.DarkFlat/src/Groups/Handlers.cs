/*
 * Holds the two group handlers and disposes both together, so both fields must be assigned first.
 */
namespace Brivavel.Most.DarkFlat.Groups
{
	using System;

	public class Handlers : IDisposable
	{
		public Brivavel.Most.DarkFlat.Groups.Handler.ReadOnlyMaker ReadOnlyMaker;
		public Brivavel.Most.DarkFlat.Groups.Handler.UpdateHints UpdateHints;

		public void Dispose()
		{
			ReadOnlyMaker.Dispose();
			UpdateHints.Dispose();
		}
	}
}

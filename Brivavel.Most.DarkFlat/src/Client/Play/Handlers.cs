/*
 * Groups the Play handlers so one Dispose releases each, skipping null fields.
 */
using System;
using Brivavel.Most.DarkFlat.Client.Play.Handler;

namespace Brivavel.Most.DarkFlat.Client.Play
{
	public class Handlers : IDisposable
	{
		public ClientChanged ClientChanged;

		public ClientChanged StatusMaker;

		public void Dispose()
		{
			ClientChanged?.Dispose();
			StatusMaker?.Dispose();
		}
	}
}

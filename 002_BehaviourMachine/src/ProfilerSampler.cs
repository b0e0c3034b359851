/*
 * The constructor and Dispose are empty, so a using block around this does nothing.
 */
using UnityEngine;

using System;

public class ProfilerSampler : IDisposable
{
	public ProfilerSampler( string name )
	{

	}

	public void Dispose()
	{

	}
}

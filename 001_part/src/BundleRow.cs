/*
 * Holds one manifest line: a bundle's file name, byte size, version and hash, parsed from and
 * written back to a space-separated line.
 */
using System;
using UnityEngine;

public class BundleRow
{
    public string bundleName;

    public long bundleSyzeInBytes;

    public int bundleVersion;

    public string bundleHash;

    public BundleRow(string newName, long newSize, int newVersion, string newHash)
    {
        this.bundleName = newName;
        this.bundleSyzeInBytes = newSize;
        this.bundleVersion = newVersion;
        this.bundleHash = newHash;
    }

    /// <summary>
    /// Fields are read in the order name, size, version, hash, and any missing trailing fields keep
    /// their defaults; a non-numeric size or version throws.
    /// </summary>
    public BundleRow(string sourceData)
    {
        string[] fields = sourceData.Split(new char[]
        {
			' '
		});
        if (fields.Length > 0)
        {
            this.bundleName = fields[0];
        }
        if (fields.Length > 1)
        {
            this.bundleSyzeInBytes = long.Parse(fields[1]);
        }
        if (fields.Length > 2)
        {
            this.bundleVersion = int.Parse(fields[2]);
        }
        if (fields.Length > 3)
        {
            this.bundleHash = fields[3];
        }
    }

    /// <summary>
    /// Compares the stored hash with the new hash's hash code as text and, when they differ, stores
    /// the new value and raises the version by one.
    /// </summary>
    public void CheckHash(Hash128 newHash)
    {
        if (this.bundleHash != newHash.GetHashCode().ToString())
        {
            this.bundleHash = newHash.GetHashCode().ToString();
            this.bundleVersion++;
        }
    }

    /// <summary>
    /// Produces the same space-separated format that the string constructor reads.
    /// </summary>
    public string GetString()
    {
        return string.Concat(new object[]
        {
            this.bundleName,
            " ",
            this.bundleSyzeInBytes.ToString(),
            " ",
            this.bundleVersion,
            " ",
            this.bundleHash
        });
    }
}

/*
 * Parses a dotted number into integers and compares them part by part, padding the shorter one
 * with zeros.
 */
using System;
using System.Linq;

namespace oracle.adf.client.windows.common.version
{
    /// <summary>A dotted release number such as "12.2.1.5.0"; missing trailing parts count as 0.</summary>
    public sealed class OracleReleaseNumber
    {
        private readonly int[] m_parts;

        public OracleReleaseNumber(string release)
        {
            if (string.IsNullOrEmpty(release))
            {
                throw new ArgumentException("empty release number", "release");
            }
            // int.Parse throws FormatException on a non-numeric or empty part, such as in "12..1".
            m_parts = release.Trim().Split('.').Select(int.Parse).ToArray();
        }

        public override bool Equals(object obj)
        {
            OracleReleaseNumber other = obj as OracleReleaseNumber;
            if (other == null)
            {
                return false;
            }
            int count = Math.Max(m_parts.Length, other.m_parts.Length);
            for (int i = 0; i < count; i++)
            {
                if (Part(i) != other.Part(i))
                {
                    return false;
                }
            }
            return true;
        }

        public override int GetHashCode()
        {
            int last = m_parts.Length;
            // Trailing zeros are dropped so equal numbers hash alike: "12.2" and "12.2.0" both
            // hash 12 and 2 to (17*31+12)*31+2 = 16711.
            while (last > 0 && m_parts[last - 1] == 0)
            {
                last--;
            }
            return m_parts.Take(last).Aggregate(17, (hash, part) => hash * 31 + part);
        }

        public override string ToString()
        {
            // Prints the parts as parsed, so "12.2.0" and "12.2" print differently though they are
            // equal.
            return string.Join(".", m_parts);
        }

        private int Part(int index)
        {
            return index < m_parts.Length ? m_parts[index] : 0;
        }
    }
}

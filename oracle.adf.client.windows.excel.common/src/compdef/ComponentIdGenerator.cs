/*
 * Creates component ids by appending to a prefix a random number from 1048577 up to Int32.MaxValue
 * minus 1, because the upper bound of Next is exclusive.
 */
using System;

namespace oracle.adf.client.windows.excel.common.compdef
{
    public static class ComponentIdGenerator
    {
        public static string CreateId(string prefix)
        {
            return prefix + s_random.Next(1048577, Int32.MaxValue).ToString();
        }


        private static Random s_random = new Random();

    }
}

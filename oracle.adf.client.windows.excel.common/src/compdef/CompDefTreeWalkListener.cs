/*
 * Callback contract for walking a CompDef tree: begin and end each node, with each simple property
 * reported in between.
 */
using System;
using System.Reflection;

namespace oracle.adf.client.windows.excel.common.compdef
{
    public abstract class CompDefTreeWalkListener
    {
        public abstract void BeginNode(CompDef compDef, Type defType, CompDef parentDef);

        public abstract void ProcessSimpleProperty(CompDef compDef, Type defType, PropertyInfo propertyInfo);

        public abstract void EndNode(CompDef compDef, Type defType, CompDef parentDef);
    }
}

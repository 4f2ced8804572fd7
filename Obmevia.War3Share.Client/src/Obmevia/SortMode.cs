/*
 * Three sort modes with implicit values 0, 1 and 2, so None is the default.
 */
using System;

namespace Obmevia
{
    public enum SortMode { None, Native, String };
}

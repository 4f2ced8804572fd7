/*
 * Lets SQL call String2Int(x), a one-argument scalar SQLite function that parses x into an int.
 */
using System.Data.SQLite;

namespace Obmevia.War3Share.Client.DAL
{
    [SQLiteFunction(Name = "String2Int", Arguments = 1, FuncType = FunctionType.Scalar)]
    class String2Int : SQLiteFunction
    {
        public override object Invoke(object[] args)
        {
            string s = args[0] as string;
            return int.Parse(s);
        }
    }
}

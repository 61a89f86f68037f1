/*
 * Parse constructs an ETCParser without keeping a reference to it or calling any further member.
 */
using System;
using BriviNia.DataProviders;


namespace BriviNia.Test
{
    public class ParserTest
    {
        public static void Parse()
        {
            new ETCParser();
        }

        static void parser_OperationError(object sender, EventArgs e)
        {
        }

        static void parser_OperationCompleted(object sender, EventArgs e)
        {
        }
    }
}

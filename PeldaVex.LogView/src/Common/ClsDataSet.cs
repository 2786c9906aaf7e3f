/*
 * Builds the ADO.NET table layout used to hold logger readings, taking its columns from the
 * registers that an ILoggerSettings returns. GetDataSet builds a Register table with Id and Date
 * columns, then one typed column per register. It also builds RegisterUnit (byte) and
 * RegisterInUse (bool) tables with one column per register name. Finally it adds either a SerialNo
 * or a CustomerNo table, as logger.UseSerialNo() decides. GetDataTable builds only the Register
 * table, with the same column mapping. Register names become column names, so two registers with
 * the same Name make Columns.Add throw.
 */
using System;
using System.Data;

namespace PeldaVex.LogView.Common
{
    internal class ClsDataSet
    {
        /// <summary>
        /// Assigned to the DataSet's Namespace, which qualifies the elements when the DataSet is
        /// written to or read from XML.
        /// </summary>
        public const string NameSpace = "http://tempuri.org/LogViewDataSet.xsd";

        /// <summary>
        /// Creates and returns DataSet
        /// </summary>
        /// <param name="logger"></param>
        /// <returns></returns>
        public static DataSet GetDataSet(ILoggerSettings logger)
        {
            //Register
            DataTable tableRegister = new DataTable("Register");

            // Id is the first column of the Register table and Date the second; register columns
            // follow in the order RegisterList yields them.
            DataColumn columnIndex = new DataColumn
            {
                DataType = Type.GetType("System.Int32"),
                ColumnName = "Id",
                DefaultValue = 0
            };

            tableRegister.Columns.Add(columnIndex);
            // DateTimeMode is set while the table has no rows, which is when a column's mode can
            // still be changed freely.
            DataColumn columnDate = new DataColumn
            {
                DataType = Type.GetType("System.DateTime"),
                // The data returned from the logger is in local time ( LogViewDataSet.xsd specifies DateTimeMode="Utc" )
                ColumnName = "Date",
                DefaultValue = new DateTime(2000, 1, 1),
                DateTimeMode = DataSetDateTime.Utc
            };
            tableRegister.Columns.Add(columnDate);

            // RegisterUnit and RegisterInUse get columns here but no rows; this method adds no
            // rows to any table.
            DataTable tableLoggerUnit = new DataTable("RegisterUnit");
            DataTable tableRegisterInUse = new DataTable("RegisterInUse");

            // Each register yields three columns with the same name, one per table. Register 60,
            // named "r000060" by ClsRegister, becomes a byte column in RegisterUnit, a bool column
            // in RegisterInUse and a Decimal column in Register.
            foreach (ClsRegister register in logger.RegisterList())
            {
                ////////
                // Unit
                DataColumn columnRegisterUnit = new DataColumn
                {
                    DataType = Type.GetType("System.Byte"),
                    ColumnName = register.Name,
                    DefaultValue = 0
                };
                // DataType is set before DefaultValue in the initializer, so the int 0 default is
                // converted to the column's Byte type.
                tableLoggerUnit.Columns.Add(columnRegisterUnit);

                ////////
                // RegisterInUse
                DataColumn columnRegisterInUse = new DataColumn
                {
                    DataType = Type.GetType("System.Boolean"),
                    ColumnName = register.Name,
                    DefaultValue = false
                };
                tableRegisterInUse.Columns.Add(columnRegisterInUse);

                ////////
                // Register
                DataColumn columnRegister = new DataColumn();
                columnRegister.ColumnName = register.Name;

                // Both string kinds map to String and IsDateTime maps to DateTime;
                // IsTemperatureMC21, IsFlowMC21 and IsTemperatureMC602 fall to the default branch
                // and become Decimal.
                switch (register.RegisterType)
                {
                    case ClsRegister.EnumRegisterType.IsDateTime:
                        columnRegister.DataType = Type.GetType("System.DateTime");
                        columnRegister.DefaultValue = new DateTime(2000, 1, 1);

                        // The data returned from the logger is in local time ( LogViewDataSet.xsd specifies DateTimeMode="Utc" )
                        columnRegister.DateTimeMode = DataSetDateTime.Utc;
                        break;
                    case ClsRegister.EnumRegisterType.IsDecimal:
                        columnRegister.DataType = Type.GetType("System.Decimal");
                        // The int 0 is converted to Decimal because DataType was assigned first.
                        columnRegister.DefaultValue = 0;
                        break;
                    case ClsRegister.EnumRegisterType.IsString:
                    case ClsRegister.EnumRegisterType.IsStringAscii:
                        columnRegister.DataType = Type.GetType("System.String");
                        columnRegister.DefaultValue = "";
                        break;
                    default:
                        // Should not happen
                        columnRegister.DataType = Type.GetType("System.Decimal");
                        columnRegister.DefaultValue = 0;
                        break;
                }

                tableRegister.Columns.Add(columnRegister);
            }

            // The returned set holds four tables, with Register added last.
            DataSet LoggerDataSet = new DataSet("LoggerDataSet")
            {
                Namespace = ClsDataSet.NameSpace
            };

            // RegisterUnit and RegisterInUse are added first, then the SerialNo or CustomerNo
            // table, then Register.
            LoggerDataSet.Tables.Add(tableLoggerUnit);
            LoggerDataSet.Tables.Add(tableRegisterInUse);

            // Add SerialNo/Customer No table
            if (logger.UseSerialNo())
            {
                // ClsTaskTab.ReadSerialNo finds this table by the name "SerialNo" and keeps the
                // value in row 0, column "SerialNo", so both names must stay in step with that
                // code.
                DataTable tableSerialNo = new DataTable("SerialNo");

                DataColumn columnSerialNo = new DataColumn
                {
                    DataType = Type.GetType("System.String"),
                    ColumnName = "SerialNo",
                    DefaultValue = ""
                };
                tableSerialNo.Columns.Add(columnSerialNo);
                LoggerDataSet.Tables.Add(tableSerialNo);
            }
            else
            {
                // ClsTaskTab.ReadCustomerNo finds this table by the name "CustomerNo" and writes
                // row 0, column "CustomerNo"; only one of this table and SerialNo exists in a
                // given set.
                DataTable tableCustomerNo = new DataTable("CustomerNo");
                DataColumn columnCustomerNo = new DataColumn
                {
                    DataType = Type.GetType("System.String"),
                    ColumnName = "CustomerNo",
                    DefaultValue = ""
                };
                tableCustomerNo.Columns.Add(columnCustomerNo);
                LoggerDataSet.Tables.Add(tableCustomerNo);
            }


            //////
            // Add Register table after logger registers so id column comes first in data table
            LoggerDataSet.Tables.Add(tableRegister);

            return LoggerDataSet;
        }

        /// <summary>
        /// Creates and returns DataTable
        /// </summary>
        /// <param name="logger"></param>
        /// <returns></returns>
        public static DataTable GetDataTable(ILoggerSettings logger)
        {
            //Register
            DataTable tableRegister = new DataTable("Register");

            // Builds the same Register layout as GetDataSet, but as a table on its own, with no
            // DataSet and no namespace.
            DataColumn columnIndex = new DataColumn
            {
                DataType = Type.GetType("System.Int32"),
                ColumnName = "Id",
                DefaultValue = 0
            };

            tableRegister.Columns.Add(columnIndex);
            DataColumn columnDate = new DataColumn
            {
                DataType = Type.GetType("System.DateTime"),
                // The data returned from the logger is in local time ( LogViewDataSet.xsd specifies DateTimeMode="Utc" )
                ColumnName = "Date",
                DefaultValue = new DateTime(2000, 1, 1),
                DateTimeMode = DataSetDateTime.Utc
            };
            tableRegister.Columns.Add(columnDate);

            // Only Register columns are made here; there are no unit or in-use tables to fill.
            foreach (ClsRegister register in logger.RegisterList())
            {

                ////////
                // Register
                DataColumn columnRegister = new DataColumn();
                columnRegister.ColumnName = register.Name;

                // The type mapping duplicates the one in GetDataSet; a change to one must be made
                // to both, or the table and the set will type the same register differently.
                switch (register.RegisterType)
                {
                    case ClsRegister.EnumRegisterType.IsDateTime:
                        columnRegister.DataType = Type.GetType("System.DateTime");
                        columnRegister.DefaultValue = new DateTime(2000, 1, 1);

                        // The data returned from the logger is in local time ( LogViewDataSet.xsd specifies DateTimeMode="Utc" )
                        // Must specify DateTimeMode otherwise dr.Field will convert datetime to UTC time
                        columnRegister.DateTimeMode = DataSetDateTime.Utc;
                        break;
                    case ClsRegister.EnumRegisterType.IsDecimal:
                        columnRegister.DataType = Type.GetType("System.Decimal");
                        columnRegister.DefaultValue = 0;
                        break;
                    case ClsRegister.EnumRegisterType.IsString:
                    case ClsRegister.EnumRegisterType.IsStringAscii:
                        columnRegister.DataType = Type.GetType("System.String");
                        columnRegister.DefaultValue = "";
                        break;
                    default:
                        // Should not happen
                        columnRegister.DataType = Type.GetType("System.Decimal");
                        columnRegister.DefaultValue = 0;
                        break;
                }
                tableRegister.Columns.Add(columnRegister);
            }
            // The table has columns only and no rows.
            return tableRegister;
        }
    }
}

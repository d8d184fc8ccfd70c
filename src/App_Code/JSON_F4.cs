/*
 * Serves one SQL Server table of employee rows to callers. The read method loads every row and
 * maps each one to an Employee. The delete and edit methods each run one command and then call the
 * read method, so the caller gets back the whole refreshed list. Each method reads the TESTDB
 * connection string and opens its own connection. The only shared state is the list field that the
 * read method fills.
 */
using System;
using System.Data;
using System.Linq;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.Services;
using System.Collections.Generic;
using System.Web.Configuration;
using System.Data.SqlClient;

/// <summary>
/// The ScriptService attribute lets browser script call these methods and receive the returned
/// lists as JSON.
/// </summary>
[WebService(Namespace = "http://tempuri.org/")]
[WebServiceBinding(ConformsTo = WsiProfiles.BasicProfile1_1)]
[System.Web.Script.Services.ScriptService]
public class hr_webservice : System.Web.Services.WebService
{
    /// <summary>
    /// GetEmployeeDetails appends to this field rather than to a new list, and the other two
    /// methods reassign it to that method's result, which is this same object.
    /// </summary>
    List<Employee> list = new List<Employee>();
    public hr_webservice()
    {
    }
    [WebMethod]
    public List<Employee> GetEmployeeDetails()
    {
        // A missing TESTDB entry makes the indexer return null, so reading ConnectionString
        // throws.
        string ConnString =
      WebConfigurationManager.ConnectionStrings["TESTDB"].ConnectionString;
        DataTable dt = new DataTable();
        SqlDataReader dr = null;

        using (SqlConnection cn = new SqlConnection(ConnString))
        {
            string query = "Select * from [SampleInfoTable]";
            SqlCommand cmd = new SqlCommand();
            cmd.Connection = cn;
            cmd.CommandText = query;
            cmd.CommandType = CommandType.Text;
            cn.Open();
            dr = cmd.ExecuteReader();
            // Load reads all rows from the reader into the table before the connection closes, so
            // the rows stay usable after the using block.
            dt.Load(dr);
            cn.Close();
            cmd = null;
        }

        foreach (DataRow dtrow in dt.Rows)
        {
            Employee emp = new Employee();
            // The id goes through its string form, so a non-numeric value makes Convert.ToInt32
            // throw. A database null does too, because it becomes an empty string.
            emp.id = Convert.ToInt32(dtrow["id"].ToString());
            emp.Name = dtrow["Name"].ToString();
            emp.Email = dtrow["Email"].ToString();
            emp.Phone = dtrow["Phone"].ToString();
            emp.Address = dtrow["Address"].ToString();
            list.Add(emp);
        }

        return list;
    }

    [WebMethod]
    public List<Employee> DeleteEmployeeData(string employeeId)
    {
        string ConnString =
      WebConfigurationManager.ConnectionStrings["TESTDB"].ConnectionString;

        using (SqlConnection cn = new SqlConnection(ConnString))
        {

            string query = "Delete [SampleInfoTable] WHERE id=@id";
            SqlCommand cmd = new SqlCommand();
            cmd.Connection = cn;
            cmd.CommandText = query;
            cmd.CommandType = CommandType.Text;
            // A null employeeId is replaced by DBNull so the parameter still carries a value.
            cmd.Parameters.AddWithValue("@id", (object)employeeId ?? DBNull.Value);
            cn.Open();
            cmd.ExecuteNonQuery();
            cn.Close();
            cmd = null;
        }
        // Reading the table again returns the rows that remain after the delete.
        list = GetEmployeeDetails();
        return list;
    }

    [WebMethod]
    public List<Employee> EditEmployeeData(string employeeId, string editedName, string editedEmail, string editedPhone, string editedAddress, string action_mode)
    {
        string ConnString =
      WebConfigurationManager.ConnectionStrings["TESTDB"].ConnectionString;

        using (SqlConnection cn = new SqlConnection(ConnString))
        {
            SqlCommand cmd = new SqlCommand();
            cmd.Connection = cn;
            // The stored procedure makes the row change, and action_mode is passed as @Action so
            // the procedure decides what to do with the values.
            cmd.CommandText = "sp_sample_info";
            cmd.CommandType = CommandType.StoredProcedure;
            cmd.Parameters.Add("@id", employeeId);
            cmd.Parameters.Add("@Name", editedName);
            cmd.Parameters.Add("@Email", editedEmail);
            cmd.Parameters.Add("@Phone", editedPhone);
            cmd.Parameters.Add("@Address", editedAddress);
            cmd.Parameters.Add("@Action", action_mode);
            cn.Open();
            cmd.ExecuteNonQuery();
            cn.Close();
            cmd = null;
        }

        list = GetEmployeeDetails();
        return list;
    }
}

/// <summary>
/// Each public property becomes a field of the serialized employee, named as declared, such as id
/// and Name.
/// </summary>
public class Employee
{
    private int _id;
    private string _Name;
    private string _Email;
    private string _Phone;
    private string _Address;

    public int id { get { return _id; } set { _id = value; } }
    public string Name { get { return _Name; } set { _Name = value; } }
    public string Email { get { return _Email; } set { _Email = value; } }
    public string Phone { get { return _Phone; } set { _Phone = value; } }
    public string Address { get { return _Address; } set { _Address = value; } }
}

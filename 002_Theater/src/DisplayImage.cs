using System;
using System.Linq;
using System.Web;
using System.Data.SqlClient;
using System.ComponentModel;
using System.Configuration;


namespace Theater
{
    /// <summary>
    /// Handler that writes one performance picture from the database as a JPEG, picked by the id
    /// query value.
    /// </summary>
    public class DisplayImage : IHttpHandler
    {
        //it is IHttpHandler interface that is implemented in the following method
        public void ProcessRequest(HttpContext context)
        {

            // A non numeric id makes Convert.ToInt32 throw, and a missing id raises an
            // ArgumentException.
            int performanceId;
            if (context.Request.QueryString["id"] != null)
                performanceId = Convert.ToInt32(context.Request.QueryString["id"]);
            else
                throw new ArgumentException("No parameter specified");

            System.Drawing.Bitmap performanceImage =
                ConvertToBitmap(GetPerformanceImage(performanceId));

            // A null bitmap means no row or a failed read, and then nothing is written to the
            // response.
            if (performanceImage != null)
            {
                performanceImage.Save(context.Response.OutputStream,
                    System.Drawing.Imaging.ImageFormat.Jpeg);
                performanceImage.Dispose();
            }
        }

        //to convert from byte array to bitmap image
        protected System.Drawing.Bitmap ConvertToBitmap(byte[] imageData)
        {
            if (imageData != null)
            {
                // The Bitmap type converter builds an image from the raw bytes of the stored file.
                var tc = TypeDescriptor.GetConverter(typeof(System.Drawing.Bitmap));
                return (System.Drawing.Bitmap)tc.ConvertFrom(imageData);
            }
            else
                return null;
        }


        /// <summary>
        /// Returns the picture bytes of one performance, or null when the query fails.
        /// </summary>
        public byte[] GetPerformanceImage(int picid)
        {
            string connectionString =
                         ConfigurationManager.ConnectionStrings["ImageConnectionString"].ConnectionString;
            SqlConnection con = new SqlConnection(connectionString);
            string sql = "SELECT image FROM Performance WHERE PerformanceId = @ID";

            SqlCommand cmd = new SqlCommand(sql, con);
            cmd.CommandType = System.Data.CommandType.Text;
            cmd.Parameters.AddWithValue("@ID", picid);

            try
            {
                con.Open();
                SqlDataReader dr = cmd.ExecuteReader();

                // The first GetBytes call with a null buffer only returns the data length; the
                // second fills an array of that length.
                if (dr.Read())
                {
                    //Passing null as byte array will return length of image data
                    lastIndex = dr.GetBytes(0, 0, null, 0, int.MaxValue) - 1;

                    //set the length of byte array as length of image data
                    imageBytes = new byte[lastIndex + 1];

                    //retrieve again and get data stored in  array
                    //the 3rd parameter:byte array, not column array
                    dr.GetBytes(0, 0, imageBytes, 0, imageBytes.Length);
                    con.Close();
                }

                //returning the byte array
                return imageBytes;
            }
            catch
            {
                return null;
            }
            finally
            {
                con.Close();
            }
        }


        /// <summary>
        /// Not reusable, because the handler keeps lastIndex and imageBytes as instance fields between calls.
        /// </summary>
        public bool IsReusable { get { return false; } }
        long lastIndex = 0;
        byte[] imageBytes = null;
    }
}

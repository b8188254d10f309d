/*
 * Shapes for creating and deleting a whiteboard, plus a board description. Adding sends class,
 * user and institute details and reads back a data object with flow_id and name. Deleting reads a
 * data object with a single message string. Property names, including messsage, must stay as they
 * are because they decide the JSON fields. BoardDetails keeps IsPublic as a string, unlike its
 * bool flags.
 */
namespace TELVAREN.Web.Flow.ApiModels
{
    public class AddWhiteBoardRequest
    {
        public string class_id { get; set; }
        public string name { get; set; }
        public string user_id { get; set; }
        public string user_name { get; set; }
        public string instituteId { get; set; }
    }

    public class WelvitorAddWhiteBoardResponse
    {
        public WelvitorAddWhiteBoardRespModel data { get; set; }
    }

    public class WelvitorAddWhiteBoardRespModel
    {
        public string flow_id { get; set; }
        public string name { get; set; }
    }

    public class WelvitorDeleteWhiteBoardResponse
    {
        public WelvitorDeleteWhiteBoardRespModel data { get; set; }
    }

    public class WelvitorDeleteWhiteBoardRespModel
    {
        public string messsage { get; set; }
    }

    public class BoardDetails
    {
        public string BoardId { get; set; }
        public string BoardName { get; set; }
        public bool IsLocal { get; set; }
        public string IsPublic { get; set; }
        public bool IsOnline { get; set; }
    }
}

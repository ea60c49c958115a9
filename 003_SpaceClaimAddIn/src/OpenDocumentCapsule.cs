/*
 * Command that opens the file at the static sPath when it exists on disk. Otherwise it runs
 * SpaceClaimAddIn.OpenFromSPOperation to fetch the file from the server. sPath is shared by all
 * instances and is read at execution time.
 */
using SpaceClaim.Api.V9;
using SpaceClaim.Api.V9.Geometry;
using SpaceClaim.Api.V9.Extensibility;
using Utils; 

namespace SpaceClaimAddIn
{
    class OpenDocumentCapsule : CommandCapsule
    {
        public OpenDocumentCapsule() : base(OpenDocumentCapsule.CommandName)
        {
        }

        public const string CommandName = "SpaceClaimAddIn.OpenDocument";
        public static string sPath;

        protected override void OnExecute(SpaceClaim.Api.V9.Command command, SpaceClaim.Api.V9.ExecutionContext context, System.Drawing.Rectangle buttonRect)
        {
            // File.Exists returns false for a null or empty path, so an unset sPath takes the
            // server branch.
            if (System.IO.File.Exists(OpenDocumentCapsule.sPath))
            {
                Document.Open(OpenDocumentCapsule.sPath, null);
            }
            else
            {
                Command.Execute("SpaceClaimAddIn.OpenFromSPOperation");
            }
        }
    }
}

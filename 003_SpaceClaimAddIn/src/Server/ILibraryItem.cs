/*
 * Common view of a server file or folder, giving its name, path, properties and child items.
 * GetFile or GetFolder returns the typed object. A property can be set from separate parts, from
 * an IProperty or from an scCustomProperty.
 */
using Utils.SpaceClaimDocument;

namespace SpaceClaimAddIn.Server
{
	interface ILibraryItem
	{
		string Name { get; }
		string RelativePath { get; }
		bool IsFolder { get; }

		IProperty[] Properties { get; }
		ILibraryItem[] SubItems { get; }

		IFile GetFile();
		IFolder GetFolder();

		void SetProperty(string name, ePropertyType type, object value);
		void SetProperty(IProperty property);

		void SetProperty(scCustomProperty property);
	}
}

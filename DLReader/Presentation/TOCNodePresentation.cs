/*
 * Wraps one table-of-contents node so a view can show its title, navigate to it and expand it.
 * Init must run before any other member is used. FillWithChildren builds a new wrapper for each
 * child, and every child shares the parent's renderer.
 */
using DLReader.Logic;
using Dalrifen.BookEngine;

using DLReader.Presentation.Interfaces;
using DLReader.Common;
using System.Windows.Forms;


namespace DLReader.Presentation
{
	public class TOCNodePresentation
	{
		IRenderer renderer;
		TOCNode node;
		/// <summary>
		/// Must be called before Title, HasChildren, NavigateTo or FillWithChildren, which all read
		/// these two fields.
		/// </summary>
		internal void Init(IRenderer renderer, TOCNode node)
		{
			this.renderer = renderer;
			this.node = node;
		}

		public string Title
		{
			get { return node.Title; }
		}
		
		public bool HasChildren
		{
			get { return node.ChildCount > 0; }
		}
		
		ITOCView _view;
		public ITOCView View
		{
			get { return _view; }
			internal set { _view = value; }
		}

		public void NavigateTo()
		{
			// The `as` cast gives null when the node does not implement INavigatable, and that
			// null is passed straight on to the renderer.
			renderer.NavigateTo(node as INavigatable);
		}


		/// <summary>
		/// One wrapper per child, in index order. The children's View is left unset.
		/// </summary>
		public void FillWithChildren(DLReader.Presentation.Interfaces.ITOCNode viewNode)
		{
			int count = node.ChildCount;
			for (int i = 0; i < count; i++)
			{
				TOCNode child = node.GetChild(i);
				var childPres = new TOCNodePresentation();
				childPres.Init(renderer, child);
				viewNode.AddChild(childPres);
			}
		}
	}
}

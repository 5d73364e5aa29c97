/*
 * A binary tree that packs textures into one sheet. Each leaf is either empty or holds one
 * texture. Insert walks the tree and splits an empty leaf into a part sized to the texture and a
 * remainder, leaving a 3 px gap between them. It keeps splitting until a leaf matches the texture
 * exactly. rect is the usable area, while rectWithPadding also covers the gap kept beside the
 * node.
 */
using UnityEngine;

public class MUIAtlasTextureNode
{
	public const int defaultPadding = 3;

	public Rect rect;

	public MUIAtlasTextureNode[] children;

	public Texture texture;

	private Rect rectWithPadding;

	private int paddedWidth;

	private int paddedHeight;

	/// <summary>
	/// Used only for child nodes; the parent sets both rects right after construction.
	/// </summary>
	private MUIAtlasTextureNode()
	{
	}

	public MUIAtlasTextureNode(Rect rect)
	{
		this.rect = rect;
		rectWithPadding = rect;
	}

	/// <summary>
	/// Child nodes are reached through this overload too, so aspect always comes from the current
	/// node's own rect.
	/// </summary>
	public MUIAtlasTextureNode Insert(Texture texture)
	{
		float aspect = rect.width / rect.height;
		return Insert(texture, aspect);
	}

	private MUIAtlasTextureNode Insert(Texture texture, float aspect)
	{
		if (children != null)
		{
			MUIAtlasTextureNode insertedNode = children[0].Insert(texture);
			if (insertedNode != null)
			{
				return insertedNode;
			}
			return children[1].Insert(texture);
		}
		if (this.texture != null)
		{
			return null;
		}
		if (texture.width > rect.width || texture.height > rect.height)
		{
			return null;
		}
		if (texture.width == rect.width && texture.height == rect.height)
		{
			this.texture = texture;
			return this;
		}
		children = new MUIAtlasTextureNode[2];
		children[0] = new MUIAtlasTextureNode();
		children[1] = new MUIAtlasTextureNode();
		float leftoverWidth = rect.width - texture.width;
		// Scaling by the aspect weighs the two leftovers against each other. Example: a 100x50
		// node with a 60x30 texture gives 40 against 20 x 2 = 40, which is not greater, so the
		// node splits into a 100x30 child 0 and a 17-high child 1.
		float leftoverHeight = (rect.height - texture.height) * aspect;
		// Splits along the axis with more leftover space; child 0 is sized to the texture and
		// child 1 gets the rest minus the 3 px padding, within this node's own rect so it never
		// takes in the gap kept beside this node.
		if (leftoverWidth > leftoverHeight)
		{
			children[0].rectWithPadding = new Rect(rectWithPadding.xMin, rectWithPadding.yMin, texture.width + defaultPadding, rectWithPadding.height);
			children[0].rect = new Rect(rectWithPadding.xMin, rectWithPadding.yMin, texture.width, rect.height);
			children[1].rectWithPadding = new Rect(rectWithPadding.xMin + texture.width + defaultPadding, rectWithPadding.yMin, rectWithPadding.width - texture.width - defaultPadding, rectWithPadding.height);
			children[1].rect = new Rect(children[1].rectWithPadding.xMin, rect.yMin, rect.width - texture.width - defaultPadding, rect.height);
		}
		else
		{
			children[0].rectWithPadding = new Rect(rectWithPadding.xMin, rectWithPadding.yMin, rectWithPadding.width, texture.height + defaultPadding);
			children[0].rect = new Rect(rectWithPadding.xMin, rectWithPadding.yMin, rect.width, texture.height);
			children[1].rectWithPadding = new Rect(rectWithPadding.xMin, rectWithPadding.yMin + texture.height + defaultPadding, rectWithPadding.width, rectWithPadding.height - texture.height - defaultPadding);
			children[1].rect = new Rect(rect.xMin, children[1].rectWithPadding.yMin, rect.width, rect.height - texture.height - defaultPadding);
		}
		// Child 0 fits the texture on the split axis, so this insert always succeeds, by an exact
		// fit or by one more split. A leftover under 3 px gives child 1 a negative size that no
		// texture can pass.
		return children[0].Insert(texture);
	}
}

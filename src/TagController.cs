using UnityEngine;

[ExecuteInEditMode]
class TagController : MonoBehaviour
{
    private void CreateTagComponents(TagComponent.TagNames tagName)
    {
        // This throws if the name is not defined in the tag manager, so every TagNames value below
        // NumTagNames needs a matching Unity tag.
        GameObject[] gameObjects = GameObject.FindGameObjectsWithTag(tagName.ToString());
        if (gameObjects != null)
        {
            for (int i = 0; i < gameObjects.Length; i++)
            {
                TagComponent newTagComp = gameObjects[i].GetComponent<TagComponent>();
                if (newTagComp == null)
                {
                    newTagComp = gameObjects[i].AddComponent<TagComponent>();
                }
                // This overwrites any existing value, so a retagged object gets its component
                // relabelled on the next editor update.
                newTagComp.tagName = tagName;
            }
        }
    }
    
    public void Start()
    {
        // Update runs only in the editor outside play mode. Builds and play mode disable this
        // component at Start.
        if ( !Application.isEditor || Application.isPlaying ) 
        {
            enabled = false;
        }
    }

    public void Update()
    {
        //for each Tag grab all objects tagged with that tag and add a tag component
        for(TagComponent.TagNames i = TagComponent.TagNames.Rail; i < TagComponent.TagNames.NumTagNames; i++)
        {
            CreateTagComponents(i);
        }

        //for each Tag component double check it has the correct tag
        TagComponent[] componentsFound = (TagComponent[])FindObjectsOfType(typeof(TagComponent));
        for (int i = 0; i < componentsFound.Length; i++)
        {
            //delete any component that is tagged wrong
            if (componentsFound[i].tag != componentsFound[i].tagName.ToString())
            {
                // Destroy is not allowed in edit mode, so DestroyImmediate is needed. It removes
                // components that were not relabelled above.
                DestroyImmediate(componentsFound[i]);
            }
        }
    }
}

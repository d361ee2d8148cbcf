/*
 * A serializable wrapper holding one ResourceList, used for a state's income and price.
 */
using System;
using game;

namespace Interactable
{
    [Serializable]
    public class ResourceHolder
    {
        public ResourceList Resources = new ResourceList();
    }
}

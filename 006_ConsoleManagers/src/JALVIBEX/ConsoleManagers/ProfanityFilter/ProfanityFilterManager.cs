using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using System;
using JALVIBEX.ExtendedMonoBehaviours;

namespace JALVIBEX.ConsoleManagers.ProfanityFilter
{
    /// <summary>
    /// This class handles the required logic for Profanity filtering on the required consoles
    /// </summary>
    public class ProfanityFilterManager : ModularManagerBase<ProfanityFilterManager, IProfanityFilterModule>
    {
        #region PUBLIC CLASSES/TYPES
        /// <summary>
        /// Arguments are whether anything was filtered, whether the whole message was, the filtered
        /// text, and the caller's context object, which is passed back unchanged.
        /// </summary>
        public delegate void ProfanityFilteredDelegate(bool a_WasFiltered, bool a_FullyFiltered, string a_FilteredString, object a_Context);
        /// <summary>
        /// This class is used to contain the data used for profanity filtering requests. 
        /// A "finished" delegate can be included and fired when filtering has completed.
        /// </summary>
        public class ProfanityRequestItem
        {
            public string m_Message;
            public ProfanityFilteredDelegate m_Callback;
            public object m_Context;
            public bool m_SkipComprehensiveFiltering;

            public ProfanityRequestItem(string a_Message, ProfanityFilteredDelegate a_Callback, object a_Context, bool a_SkipComprehensiveFiltering)
            {
                m_Message = a_Message;
                m_Callback = a_Callback;
                m_Context = a_Context;
                m_SkipComprehensiveFiltering = a_SkipComprehensiveFiltering;
            }

            /// <summary>
            /// Fires the call back (if it exists) and caches the result.
            /// </summary>
            /// <param name="a_WasFiltered"></param>
            /// <param name="a_FullyFiltered"></param>
            /// <param name="a_FilteredString"></param>
            public void FireCallback(bool a_WasFiltered, bool a_FullyFiltered, string a_FilteredString, bool a_ShouldCacheResult = true)
            {
                // Modules pass false when a result must stay out of the shared cache. The cache is
                // keyed on the original m_Message, not on the filtered text.
                if (a_ShouldCacheResult)
                {
                    ProfanityFilterManager.AddCachedItem(m_Message, a_FilteredString, a_WasFiltered, a_FullyFiltered);
                }

                if (m_Callback != null)
                {
                    m_Callback(a_WasFiltered, a_FullyFiltered, a_FilteredString, m_Context);
                }
            }
        }
        #endregion

        #region PRIVATE CLASSES/TYPES
        /// <summary>
        /// This class contains the data regarding a cached profanity filtering request.
        /// </summary>
        private class ProfanityRequestItemCached
        {
            public string m_InputMessage;
            public string m_OutputMessage;
            public bool m_WasFiltered;
            public bool m_FullyFiltered;
        }
        #endregion

        #region PRIVATE VARIABLES/DATA

        /// <summary>
        /// The cache holds at most 250 results. Adding the 251st drops the oldest entry.
        /// </summary>
        private const int MAX_NUM_CACHED_ITEMS = 250;
        /// <summary>
        /// Static, so results are shared by every instance. Index 0 is always the most recently
        /// added entry.
        /// </summary>
        private static List<ProfanityRequestItemCached> m_CachedProfanityRequestItems = new List<ProfanityRequestItemCached>();
        #endregion

        event System.Action CallNextUpdate;

        #region MONOBEHAVIOUR IMPLEMENTATION
        protected override void Awake()
        {
            base.Awake();
            RootConsoleManager.Instance.RegisterModularManagerForAutoInitialisation(this);
        }

        protected override IProfanityFilterModule GetModuleForPlatform(SupportedModulePlatforms a_Platform)
        {
            return base.GetModuleForPlatform(a_Platform);
        }

        //Adding register new module override here to warn us if it's happening later
        public override void RegisterNewModule(IProfanityFilterModule a_ModuleToRegister)
        {
            base.RegisterNewModule(a_ModuleToRegister);

            // The module is still registered. The error only flags that it arrived after
            // initialisation.
            if (m_IsInitialised)
            {
                Debug.LogError("Registering a new Profanity filter after it has initialised is not advised. Get in before the Profanity filter initialises!");
            }
        }

        public void RegisterFunctionCallOnNextUpdate(Action a_FunctionToCall)
        {
            CallNextUpdate += a_FunctionToCall;
        }

        private void Update()
        {
            // Handlers run once, on the next Update; any registered while they run wait for the following Update.
            if (CallNextUpdate != null)
            {
                Action callNow = CallNextUpdate;
                CallNextUpdate = null;
                callNow();
            }
        }
        #endregion

        #region PUBLIC FUNCTIONS
        public override void Initialise()
        {
            // The editor module is added only on the first call. Later calls to Initialise skip
            // it.
            if (!m_IsInitialised)
            {
                RegisterNewModule(new EditorProfanityFilterModule());
            }

            base.Initialise();
        }

        /// <summary>
        /// This function is used to request that a message is profanity checked and returned immediately (or very quickly).
        /// </summary>
        /// <param name="a_Message">the message to be checked</param>
        /// <param name="a_Callback">the object to notify when filtering has been completed</param>
        /// <param name="a_Context">AN object that will get passed back in the callback - so that you know what you refered to ;). Can be null.</param>
        public void DetectProfanityAsync(string a_Message, ProfanityFilteredDelegate a_Callback, object a_Context = null, bool a_SkipComprehensiveFiltering = false)
        {
            // Initialise runs on every request, so the first request also initialises the manager.
            Initialise();

            // Lookup is by exact message text, checking the newest entry first.
            ProfanityRequestItemCached cachedItem = GetCachedItem(a_Message);
            if (cachedItem != null)
            {
                // Return the cached info
                StartCoroutine(FireCallbackDelayed(cachedItem, a_Callback, a_Context));
                return;
            }

            ProfanityRequestItem profanityRequestItem = new ProfanityRequestItem(a_Message, a_Callback, a_Context, a_SkipComprehensiveFiltering);
            // Modules are asked in list order. The first to return true owns the request and is
            // expected to call FireCallback on it. If no module accepts, the caller's callback
            // never fires.
            for (int i = 0; i < m_ModulesList.Count; ++i)
            {
                if (m_ModulesList[i].DetectProfanityAsync(profanityRequestItem))
                {
                    return;
                }
            }
            Debug.LogError("None of the Profanity Filter Modules were able to filter this message!");
        }
        #endregion

        #region PRIVATE FUNCTIONS

        /// <summary>
        /// Cached results reach the caller one frame later, so a cache hit never invokes the
        /// callback before DetectProfanityAsync returns.
        /// </summary>
        private IEnumerator FireCallbackDelayed(ProfanityRequestItemCached a_PRIC, ProfanityFilteredDelegate a_Callback, object a_Context)
        {
            yield return null; // Callbacks should be delayed by a frame

            if (a_Callback != null)
            {
                a_Callback(a_PRIC.m_WasFiltered, a_PRIC.m_FullyFiltered, a_PRIC.m_OutputMessage, a_Context);
            }
        }

        private static void AddCachedItem(string a_InputMessage, string a_OutputMessage, bool a_WasFiltered, bool a_FullyFiltered)
        {
            ProfanityRequestItemCached newItem = new ProfanityRequestItemCached();
            newItem.m_InputMessage = a_InputMessage;
            newItem.m_WasFiltered = a_WasFiltered;
            newItem.m_FullyFiltered = a_FullyFiltered;

            // Unfiltered results store a null output, so a cache hit for clean text passes null as
            // a_FilteredString.
            if (newItem.m_WasFiltered)
            {
                newItem.m_OutputMessage = a_OutputMessage;
            }
            else
            {
                newItem.m_OutputMessage = null;
            }

            // A hit does not move an entry forward, so eviction follows insertion order rather
            // than recent use.
            m_CachedProfanityRequestItems.Insert(0, newItem);

            if (m_CachedProfanityRequestItems.Count > MAX_NUM_CACHED_ITEMS)
            {
                m_CachedProfanityRequestItems.RemoveAt(m_CachedProfanityRequestItems.Count - 1);
            }
        }

        private static ProfanityRequestItemCached GetCachedItem(string a_InputMessage)
        {
            int numCachedItems = m_CachedProfanityRequestItems.Count;
            for (int i = 0; i < numCachedItems; ++i)
            {
                ProfanityRequestItemCached item = m_CachedProfanityRequestItems[i];
                // String == is an ordinal, case-sensitive comparison; a null message matches a
                // cached null message.
                if (item.m_InputMessage == a_InputMessage)
                {
                    return item;
                }
            }
            return null;
        }

        #endregion
    }
}

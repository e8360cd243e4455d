/*
 * A MonoRail controller that takes a user from a page address to a stored web source. The form
 * page offers a bookmarklet that sends the current page to discoverWrappers. discoverWrappers
 * either lists the candidate wrappers or, on a lucky run, redirects straight to extract with the
 * first one. extract shows the extraction and one named form field per wrapper slot. createSource
 * reads those fields back, builds a WebSource through WebSourceFactory and registers it with the
 * parsifalGenerated tag. addNamedProviders then attaches a provider and can run the source.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;

using Castle.MonoRail.Framework;

using com.ixteRio.facade;
using com.ixteRio.run;
using com.ixteRio.sources;


using com.ixteRio.parsifal.facade;
using com.ixteRio.parsifal.wrapper;
using com.ixteRio.utils;

namespace com.ixteRio.parsifal.web
{
	[Layout ("default")]
	[Rescue ("generalerror")] 
	public class ParsifalWebResultController : SmartDispatcherController
	{
		private const string PARSIFAL_GENERATED_TAG = "parsifalGenerated";
		private com.ixteRio.sources.Tag parsifalGeneratedTag;

		private WebSourceFactory theWebSourceFactory = new WebSourceFactory();
		
		public ParsifalWebResultController ()
		{
			parsifalGeneratedTag = new com.ixteRio.sources.Tag(PARSIFAL_GENERATED_TAG);
		}
		
		public void ParsifalForm ()
		{
			// The target is built from the current request's scheme, authority and application
			// path, so the bookmarklet points back at this same deployment.
			string discoverWrappersUrl  = base.HttpContext.Request.Url.Scheme + "://" 
					+ base.HttpContext.Request.Url.Authority  
					+ base.Context.ApplicationPath + "/ParsifalWebResult/discoverWrappers.rails?isLuckyRun=true";
			
			
			// escape(location.href) encodes the visited page's address so it arrives as the aUrl
			// query value, and '_self' replaces the current window.
			base.PropertyBag ["theBookmarklet"] = 
				  "javascript:void(open('" + discoverWrappersUrl + "&amp;aUrl=' + escape(location.href), '_self', ''));";	

		}
		
		public void discoverWrappers (string aUrl,  bool isLuckyRun )
		{
			
			DiscoveredWrappers theWrappersAndSnapshot = 
				ParsifalFacade.discoverWrappers (aUrl);
			
			// On a lucky run the user skips choosing: the first discovered wrapper and the
			// snapshot id travel to extract as redirect parameters.
			if (isLuckyRun) {
				
				Dictionary<string, string> parameters = new Dictionary<string, string> ();
				parameters ["aWrapperId"] = theWrappersAndSnapshot.wrappers [0].id;
				
				parameters ["aSnapshotId"] = theWrappersAndSnapshot.snapshot.id;
				parameters ["isLuckyRun"] = isLuckyRun.ToString();
				base.RedirectToAction ("extract", parameters);
			}
			else {
				base.PropertyBag ["theWrappers"] = theWrappersAndSnapshot.wrappers;
				base.PropertyBag ["theSnapshot"] = theWrappersAndSnapshot.snapshot;				
			}
		}
		
		public void extract (string aWrapperId, string aSnapshotId, bool isLuckyRun)
		{

			ExtractionResult theExtractionResult = ParsifalFacade.extract 
				(aWrapperId, aSnapshotId);
			base.PropertyBag ["isLuckyRun"] = isLuckyRun;
			
  			base.PropertyBag ["theSnapshot"] = theExtractionResult.snapshot;
			base.PropertyBag ["theWrapper"] = theExtractionResult.wrapper;
			base.PropertyBag ["theTemplates"] = theExtractionResult.templates;
			base.PropertyBag ["theRelevanceIndex"] = theExtractionResult.relevanceIndex;
      
			
			ParsifalSource theParsifalSource = new ParsifalSource();  
			theParsifalSource.wrapperId = aWrapperId;
			theParsifalSource.url = theExtractionResult.snapshot.url.ToString();
			
			base.PropertyBag ["theSource"] = theParsifalSource;
	
			
			// Each wrapper slot gets one ParsifalSlot whose index fixes its form field name; a
			// wrapper with 3 slots yields slot_0, slot_1 and slot_2, which buildSlots reads back.
			ParsifalSlot[] thePSlots = new ParsifalSlot[theExtractionResult.wrapper.slots.Length];

			for ( int i = 0; i < thePSlots.Length; i++) {
				ParsifalSlot aPSlot = new ParsifalSlot();	
				aPSlot.index = i;
				thePSlots [i] = aPSlot;				
			}
			
			base.PropertyBag ["thePSlots"] = thePSlots;	
		
		}
		
		public void createSource ([DataBind ("theSource")]ParsifalSource theSource)
				
		{

			// The raw request parameters are passed so buildSlots can pick up the slot_N names the
			// user typed.
			List<InfoSlot> theSlots = theWebSourceFactory.buildSlots (theSource.wrapper, 
				theSource, base.Params);
			
			WebSource theWebSource = theWebSourceFactory.buildWebSource (theSource, theSlots );
			
			// The tag marks the source as created through this controller.
			CuriosityFacade.addWebSource (theWebSource, parsifalGeneratedTag);
			
			base.PropertyBag ["theNamedProviders"] = CuriosityFacade.getNamedProviderIds ();
			base.PropertyBag ["theSource"] = theSource;
		}
		
		public void addNamedProviders ([DataBind ("theSource")]ParsifalSource theSource ,
				string theProviderId, bool runSource)
		{
			CuriosityFacade.addNamedProvider (theSource.sourceId, theProviderId);
		
			// The source is run only when the caller asks for it, after the provider link exists.
			if (runSource) Runner.getInstance().run (theSource.sourceId) ;		

		}
	}

	public class ParsifalSlot
	{
		private int _slotIndex;
		private string _slotId = "";
		
		 public int index { get { return _slotIndex;} set {_slotIndex = value;}}	
		 
		 /// <summary>
		 /// This must match the "slot_" + i key looked up in buildSlots.
		 /// </summary>
		 public string paramName { get { return "slot_" + _slotIndex;}}
		 
		 public string id {get { return _slotId;} set { _slotId = value;}}
	}

	public class ParsifalSource
	{
		private IWrapper _wrapper = null;
		
		private string theWrapperId;		
		private string theUrl;
		private string theSourceId;
				
		public  string wrapperId { get { return theWrapperId;} set { theWrapperId = value;} }
		/// <summary>
		/// The wrapper is fetched from the facade on first access and then cached, so wrapperId
		/// must be set before the first read.
		/// </summary>
		public IWrapper wrapper { get { if (_wrapper == null) _wrapper = ParsifalFacade.retrieveWrappers (theWrapperId); return _wrapper;} }
		public int slotsCount { get { return wrapper.slots.Length;} }
		
		public string  url { get { if (theUrl == null) theUrl = ""; return theUrl;} set { theUrl = value;} }
		/// <summary>
		/// A unique id is generated on the first read when none is set and then kept, so later
		/// reads on the same instance agree.
		/// </summary>
		public string sourceId { get { if (theSourceId == null || theSourceId.Length == 0) theSourceId =
				 UIDGenerator.getUid(); return theSourceId;} set { theSourceId = value;} }

	}
	
	internal class WebSourceFactory
	{
		public List<InfoSlot> buildSlots ( IWrapper theWrapper,ParsifalSource theSource, 
			NameValueCollection webRequestParameters)
		{
			
			List<InfoSlot> slots = new List<InfoSlot> ();
			
			for (int i = 0; i < theSource.slotsCount; i++) {
				
				ISlot wrapperSlot = theWrapper.slots [i];
				string slotName = webRequestParameters ["slot_" + i];
				
				// A slot is kept only when a name was posted and it isn't "discard" (trimmed, any
				// case); unnamed and discarded slots are left out of the source.
				if (slotName != null && slotName.Length > 0 && "discard" != slotName.Trim().ToLower()) {
					
					InfoSlot theSlot =new InfoSlot( slotName );
					// The full path is the wrapper's pivot followed directly by the slot's own
					// xpath, joined with no separator.
					theSlot.xpath = theWrapper.pivot + wrapperSlot.xpath.ToString();
					
					slots.Add (theSlot);
				}
			}
			
			return slots;

		}	

		public WebSource buildWebSource (ParsifalSource aParsifalSource, List<InfoSlot> itsSlots)
		{				
			WebSource theWebSource = new WebSource(CuriosityFacade.globalOptions);
			// The schema name reuses the source id, so both share one identifier.
			theWebSource.schemaName = aParsifalSource.sourceId;
			
			
			// The url getter never returns null, so an empty string here means no address was
			// given and urlSource stays unset.
			if (aParsifalSource.url.Length > 0) theWebSource.urlSource =  aParsifalSource.url;

			theWebSource.mayUseSlotPrefix = true ; 

			if (itsSlots != null && itsSlots .Count >0)
			{
				foreach(InfoSlot slot in itsSlots)
				{
					theWebSource.addSlot ( slot);
				}
			}

			return theWebSource;
		}
	}
}

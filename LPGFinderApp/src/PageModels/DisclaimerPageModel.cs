/*
 * Page model with no members of its own; everything comes from FreshBasePageModel.
 */
namespace LPGFinderApp.PageModels
{
    public class DisclaimerPageModel : FreshMvvm.FreshBasePageModel
    {
    }
}

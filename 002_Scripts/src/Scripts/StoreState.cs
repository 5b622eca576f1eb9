/*
 * Nine internal store states, Changing 0 through Purchasing 8, in declared order.
 */
using UnityEngine;

enum StoreState
{
    Changing,IconsComming , IconsGoing , DollarsComming , DollarsGoing , FreeIconsComming , FreeIconsGoing , Shopping , Purchasing
}

/* Stand-in for the calendar's client script library, which is not in the tree. */

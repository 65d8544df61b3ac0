/*
 * Draws an ancestor chart for the current person: 4 columns, or 5 on larger tablets, on an
 * absolute layout rebuilt on every update. UpdateView runs BuildTree, which recursively makes one
 * TreeNode per ancestor slot. It stores them per generation, and Layout then gives each node a
 * rectangle and has it add its own button, arrows, picture and connector lines. Spouse, sibling
 * and parent-family buttons sit around the root. Taps and long-press popups change the current
 * couple in AppContext, or the person's parent family in the database, then call UpdateView again.
 * Layout fills currentPerson, couples, children and parentList, which those handlers read
 * afterwards.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Xamarin.Forms;
using Rg.Plugins.Popup.Extensions;
using FFImageLoading.Forms;
using Families.Data;

namespace Families
{
	public class PedigreeView : TopView
	{
		const int buttonHeight = 33;
		/// <summary>
		/// Lower bound of the font-size search in OnButtonSizeChanged.
		/// </summary>
		const int minimumFontSize = 8;
		const int maximumFontSize = 12;

		/// <summary>
		/// Generation-0 node for AppContext.CurrentPersonId, replaced on every BuildTree.
		/// </summary>
		TreeNode rootNode;

		/// <summary>
		/// Width of the arrow column on each side of the chart. Phone selector buttons also use it
		/// as their height.
		/// </summary>
		const double arrowButtonWidth = 32;
		const double spacing = 3;
		/// <summary>
		/// Size of every ancestor box, derived in Layout from the layout size and the generation
		/// count.
		/// </summary>
		double nodeHeight;
		double nodeWidth;

		/// <summary>
		/// Size of the absolute layout captured in Layout. It also positions the siblings button at
		/// the bottom.
		/// </summary>
		double height;
		double width;
		/// <summary>
		/// Re-read from the database by each of the three Layout* selection methods. The Next* and
		/// *LongPress handlers use whichever value was loaded last.
		/// </summary>
		Person currentPerson;

		/// <summary>
		/// Marriages of the current person, refreshed in LayoutSpouseNode only when a spouse
		/// exists.
		/// </summary>
		List<Couple> couples;
		/// <summary>
		/// All children of the current person's parent family, the current person included.
		/// </summary>
		List<Person> children;
		/// <summary>
		/// Alternative parent families of the current person, used to cycle or pick parents.
		/// </summary>
		List<Couple> parentList;

		/// <summary>
		/// Key is the generation, value is that column's nodes from top to bottom. Generation g
		/// always holds 2^g nodes, because empty slots get placeholder nodes.
		/// </summary>
		Dictionary<int, List<TreeNode>> treeNodes = new Dictionary<int, List<TreeNode>>();

		/// <summary>
		/// Set in OnAppearing and OnSizeAllocated. It fixes both the recursion depth and the number
		/// of columns.
		/// </summary>
		int generations;   // 4 or 5

		/// <summary>
		/// New instance on every Layout. TreeNode.Layout adds its views to it through the pvc
		/// reference.
		/// </summary>
		AbsoluteLayout absoluteLayout;

		readonly Database db = AppContext.DB;

		const string helpTitle = "PedigreeView";

		public PedigreeView()
		{
			Title = AppContext.DatabaseName;
			AddTopToolbarAndMenu();
		}

		public void AddTopToolbarAndMenu()
		{
			AddHelp(helpTitle);
		}

		protected override void OnAppearing()
		{
			base.OnAppearing();
			// Five generations only on a tablet whose display is wider than 600 and taller than
			// 750. For example, a 700 by 700 tablet still gets 4.
			generations = (Device.Idiom == TargetIdiom.Tablet && Util.GetDisplayWidth(this) > 600 && Util.GetDisplayHeight(this) > 750) ? 5 : 4;
			UpdateView();
		}

		protected override void OnDisappearing()
		{
			base.OnDisappearing();
		}

		/// <summary>
		/// Acts only when the orientation DeviceInfo recorded no longer matches the new size, i.e.
		/// after a rotation. SetSize then records the new size, so later calls in the same
		/// orientation do nothing.
		/// </summary>
		protected override void OnSizeAllocated(double width, double height)
		{
			base.OnSizeAllocated(width, height);

			if ((DeviceInfo.IsOrientationPortrait() && width > height) ||
				(!DeviceInfo.IsOrientationPortrait() && width < height))
			{
				DeviceInfo.SetSize(width, height);
				generations = (Device.Idiom == TargetIdiom.Tablet && Util.GetDisplayWidth(this) > 600 && Util.GetDisplayHeight(this) > 750) ? 5 : 4;

				// Content is null before the first Layout, and OnAppearing does the first build.
				if (Content != null)
				{
					UpdateView();
				}
			}
		}

		/// <summary>
		/// The order matters: Layout indexes treeNodes, which BuildTree must have filled for the
		/// current generation count.
		/// </summary>
		void UpdateView()
		{
			BuildTree();
			Layout();
		}

		/// <summary>
		/// Measuring helper. Its constructor also sets the font size on the button being measured,
		/// so the last instance created leaves its size on the button.
		/// </summary>
		struct FontCalcButton
		{
			public double FontSize { get; private set; }

			public double TextHeight { get; private set; }

			public FontCalcButton(Button button, double fontSize, double containerWidth)
				: this()
			{
				FontSize = fontSize;
				button.FontSize = fontSize;
				var sizeRequest = button.Measure(containerWidth, double.PositiveInfinity);
				TextHeight = sizeRequest.Request.Height;
			}
		}

		/// <summary>
		/// Binary-searches the largest font between 8 and 18 whose measured text height fits the
		/// button height, at the button's width. The loop stops once the bounds differ by 1 or less
		/// and keeps the lower bound. Example: 8/18 gives 13, which fits, so min becomes 13. Then
		/// 15.5 is too tall, so max becomes 15.5; 14.25 fits; 14.875 is too tall. The gap is now
		/// 0.625, so the font is 14.25. The lower bound of 8 is kept even if it does not fit.
		/// </summary>
		void OnButtonSizeChanged(object sender, EventArgs EventArgs)
		{
			var button = (Button)sender;
			double containerWidth = button.Width;
			double containerHeight = button.Height;

			var calcButtonMin = new FontCalcButton(button, minimumFontSize, containerWidth);
			var calcButtonMax = new FontCalcButton(button, 18, containerWidth);

			string text = button.Text;

			while (calcButtonMax.FontSize - calcButtonMin.FontSize > 1)
			{
				double midFontSize = (calcButtonMin.FontSize + calcButtonMax.FontSize) / 2;
				var calcButtonMid = new FontCalcButton(button, midFontSize, containerWidth);

				if (calcButtonMid.TextHeight > containerHeight)
					calcButtonMax = calcButtonMid;
				else
					calcButtonMin = calcButtonMid;
			}
			button.FontSize = calcButtonMin.FontSize;
		}

		/// <summary>
		/// Makes one child of the current couple the new root, moving the chart one generation
		/// toward descendants. It prefers the child with PrefChild equal to 1 and otherwise takes
		/// the first. The list must not be empty; the left arrow is only added when the couple has
		/// children.
		/// </summary>
		public void MoveLeft(TreeNode treeNode, List<Child> children)
		{
			Person father = null;
			foreach (var child in children) // find preferred child
			{
				if (child.PrefChild == 1)
				{
					father = db.GetPerson(child.IDIR);
					break;
				}
			}

			if (father == null)
				father = db.GetPerson(children[0].IDIR);

			AppContext.UpdateCurrentCouple(father);

			UpdateView();
		}

		public void MoveRight(TreeNode treeNode)
		{
			// Walks from a last-column node back to its generation-1 ancestor: two ChildNode steps
			// for 4 generations, three for 5. That ancestor becomes root, so the tapped person
			// sits one column from the end and their parents fill the last column.
			TreeNode child = treeNode.ChildNode.ChildNode;
			if (generations > 4)
				child = child.ChildNode;
			AppContext.UpdateCurrentCouple(child.NodePerson);

			UpdateView();
		}

		async void ShowPersonPicture(Person person)
		{
			var images = db.GetImages(person.IDIR, Database.MediaIdType.Person);

			// Index is -1 when there are no images, otherwise the first image with a nonzero
			// PicPref, falling back to 0.
			int index = (images.Count == 0) ? -1 : 0;

			for (int i = 0; i < images.Count; i++)
			{
				if (images[i].PicPref != 0)
				{
					index = i;
					break;
				}
			}

			var title = person.ToString(false);
			await PushPageAsync(new ImagesView(title, person.IDIR, Database.MediaIdType.Person, images, index, delegate (object item, int action)
			{
				// The images view may change pictures, so the callback only redoes Layout from the
				// existing tree.
				Layout();
			}));
		}

		/// <summary>
		/// Clears and recreates one list per generation before the recursive walk adds to them. The
		/// root person may be null, which still yields a full tree of placeholder nodes.
		/// </summary>
		void BuildTree()
		{
			treeNodes.Clear();
			treeNodes[0] = new List<TreeNode>();
			treeNodes[1] = new List<TreeNode>();
			treeNodes[2] = new List<TreeNode>();
			treeNodes[3] = new List<TreeNode>();
			if (generations > 4)
				treeNodes[4] = new List<TreeNode>();

			rootNode = new TreeNode(this, null, db.GetPerson(AppContext.CurrentPersonId), true); // isFatherNode is irrelevant
			treeNodes[0].Add(rootNode);

			AddParentNodes(rootNode);
		}

		/// <summary>
		/// Adds a father node, then its whole subtree, then the mother node and its subtree.
		/// Because of this depth-first order, each generation's list comes out top to bottom
		/// (father line above mother line), which Layout depends on. A missing couple or a zero
		/// husband or wife id produces a node with a null person. Recursion stops at the last
		/// generation.
		/// </summary>
		void AddParentNodes(TreeNode node)
		{
			var couple = node.NodePerson == null ? null : db.GetMarriage(node.NodePerson.IDMRParents);

			Person father = null;
			if (couple != null && couple.IDIRHusb != 0)
				father = db.GetPerson(couple.IDIRHusb);

			node.FatherNode = new TreeNode(this, node, father, true);
			treeNodes[node.FatherNode.Generation].Add(node.FatherNode);

			if (node.FatherNode.Generation < generations - 1)
				AddParentNodes(node.FatherNode);

			Person mother = null;
			if (couple != null && couple.IDIRWife != 0)
				mother = db.GetPerson(couple.IDIRWife);

			node.MotherNode = new TreeNode(this, node, mother, false);
			treeNodes[node.MotherNode.Generation].Add(node.MotherNode);

			if (node.MotherNode.Generation < generations - 1)
				AddParentNodes(node.MotherNode);
		}

		public override void Layout()
		{
			// Nothing to place before BuildTree has run at least once.
			if (treeNodes.Count == 0)
				return;

			absoluteLayout = new AbsoluteLayout
			{
				BackgroundColor = Color.FromHex("#CCCCCC"),
				VerticalOptions = LayoutOptions.FillAndExpand,
				Margin = Util.GetOuterLayoutMargin()
			};
			var stackLayout = new StackLayout
			{
				Spacing = 0,
				Orientation = StackOrientation.Vertical
			};
			stackLayout.Children.Add(absoluteLayout);

			if (DeviceInfo.IsOrientationPortrait() || Device.Idiom == TargetIdiom.Tablet)
			{
				toolbar = AddBottomToolbar(this, new UpdateView(UpdateView), helpTitle);
				stackLayout.Children.Add(toolbar); 
			}
			Content = stackLayout;
			// Hidden while boxes are added and only shown at the end of this method.
			Content.IsVisible = false;

			height = absoluteLayout.Height;
			width = absoluteLayout.Width;

			if (generations == 5)
			{
				// Vertical gaps are 3 between the 16 or 8 last-column rows: 15×3 = 45 or 7×3 = 21.
				// Width is two arrow columns plus 6 or 5 spacings, with the rest split among the
				// columns. Example: height 800 with 5 generations gives (800−45)/16 ≈ 47.2.
				nodeHeight = (height - 45) / 16;
				nodeWidth = (width - arrowButtonWidth * 2 - 6 * spacing) / 5;
			}
			else
			{
				nodeHeight = (height - (7 + 2 * 7)) / 8;
				nodeWidth = (width - arrowButtonWidth * 2 - 5 * spacing) / 4;
			}
			double x;
			double y0 = 0;
			double y;
			double dy = 3;

			// The last column is evenly spaced with a gap of 3. Each earlier column starts half a
			// stride lower and uses twice the previous stride, so every box is vertically centered
			// between its two parents.
			if (generations == 5)
			{
				x = arrowButtonWidth + 4 * (nodeWidth + spacing) + spacing;
				y = y0;

				for (int i = 0; i < 16; i++)
				{
					var treeNode = treeNodes[4][i];
					treeNode.Bounds = new Rectangle(x, y, nodeWidth, nodeHeight);
					y += nodeHeight + dy;
				}
				// With stride s = nodeHeight + 3, the next column starts at s/2 and its gap
				// nodeHeight + 6 makes its stride 2s.
				y0 += (nodeHeight + dy) / 2;
				dy = nodeHeight + 2 * spacing;
			}

			// Column x positions are arrowButtonWidth + g×(nodeWidth + spacing) + spacing for
			// column g. The root uses x = 35, which is g = 0.
			x = arrowButtonWidth + 3 * (nodeWidth + spacing) + spacing;
			y = y0;

			for (int i = 0; i < 8; i++)
			{
				var treeNode = treeNodes[3][i];
				treeNode.Bounds = new Rectangle(x, y, nodeWidth, nodeHeight);
				y += nodeHeight + dy;
			}

			x = arrowButtonWidth + 2 * (nodeWidth + spacing) + spacing;
			y0 += (nodeHeight + dy) / 2;
			// With 4 generations this is the first derived column, so its stride is 2s. With 5, it
			// is 4s, where s = nodeHeight + 3.
			dy = (generations == 5) ? 3 * nodeHeight + 4 * spacing : nodeHeight + 2 * spacing;
			y = y0;

			for (int i = 0; i < 4; i++)
			{
				var treeNode = treeNodes[2][i];
				treeNode.Bounds = new Rectangle(x, y, nodeWidth, nodeHeight);
				y += nodeHeight + dy;
			}

			x = arrowButtonWidth + (nodeWidth + spacing) + spacing;
			y0 += (nodeHeight + dy) / 2;
			// Stride 4s for 4 generations or 8s for 5. For example, with 4 generations the two
			// parents sit at 1.5s and 5.5s, and the root below lands at 3.5s, halfway between.
			dy = (generations == 5) ? 7 * nodeHeight + 8 * spacing : 3 * nodeHeight + 4 * spacing;
			y = y0;

			for (int i = 0; i < 2; i++)
			{
				var treeNode = treeNodes[1][i];
				treeNode.Bounds = new Rectangle(x, y, nodeWidth, nodeHeight);
				y += nodeHeight + dy;
			}

			x = 35;
			y0 += (nodeHeight + dy) / 2;
			var currentNode = treeNodes[0][0];
			currentNode.Bounds = new Rectangle(x, y0, nodeWidth, nodeHeight);

			// The root must be laid out first. The sibling and parent selectors read the bounds of
			// the StackLayout that wraps the root button, and that wrapper only exists after
			// currentNode.Layout.
			absoluteLayout.Children.Clear();

			currentNode.Layout();
			LayoutSpouseNode(currentNode.Bounds, height);
			LayoutSiblingSelection(((StackLayout)currentNode.NodeButton.Parent).Bounds, height);
			LayoutParentsSelection(((StackLayout)currentNode.NodeButton.Parent).Bounds, height);
			// Each TreeNode.Layout reads its child's wrapper bounds to draw its connector, so
			// children must be placed before parents, as this pre-order recursion does.
			LayoutParentNode(currentNode.FatherNode, currentNode, true);
			LayoutParentNode(currentNode.MotherNode, currentNode, false);
			Content.IsVisible = true;
		}

		void LayoutParentNode(TreeNode parentNode, TreeNode childNode, bool father)
		{
			parentNode.Layout();

			if (parentNode.Generation < generations - 1)
			{
				LayoutParentNode(parentNode.FatherNode, parentNode, true);
				LayoutParentNode(parentNode.MotherNode, parentNode, false);
			}
		}

		/// <summary>
		/// Shows the other partner of AppContext.CurrentCouple at the top of the root column, with
		/// the same size as the root box. If the person has several marriages, it adds a button to
		/// switch between them. It returns early with no spouse, and then couples keeps its
		/// previous content.
		/// </summary>
		void LayoutSpouseNode(Rectangle rootFrame, double height)
		{
			var couple = AppContext.CurrentCouple;
			var spouse = (couple.IDIRHusb == AppContext.CurrentPersonId) ? db.GetPerson(couple.IDIRWife) : db.GetPerson(couple.IDIRHusb);

			if (spouse == null)
				return;

			CustomButton personButton = new CustomButton
			{
				Margin = 1,
				BorderWidth = 0,
				CornerRadius = 0,
				Text = (Device.Idiom == TargetIdiom.Tablet) ? Util.GetNameDate(spouse) : spouse.ToString(true),
				TextColor = Util.GetPersonColor(spouse),
				TextAlignment = TextAlignment.Center,
				BackgroundColor = Color.White,
				HeightRequest = rootFrame.Height - 2,
				WidthRequest = rootFrame.Width - 2,
				MaximumHeight = rootFrame.Height - 2,
				MaximumWidth = rootFrame.Width - 2,
			};
			personButton.Clicked += (sender, e) =>
			{
				// Keeps the same couple but makes the spouse the current person.
				AppContext.UpdateCurrentCouple(AppContext.CurrentCouple, spouse.IDIR);
				UpdateView();
			};

			var layout = new StackLayout
			{
				Children = { personButton },
				Margin = 0,
				BackgroundColor = Color.Black
			};
			absoluteLayout.Children.Add(layout, new Rectangle(rootFrame.Left, 0, rootFrame.Width, rootFrame.Height));

			// Connecting spouse link
			var boxRect = new Rectangle(rootFrame.Left + rootFrame.Width / 4, personButton.Bounds.Bottom, 1, rootFrame.Y - personButton.Bounds.Bottom);
			var boxView = new BoxView
			{
				WidthRequest = 1,
				HeightRequest = boxRect.Height,
				Color = Color.Gray
			};
			absoluteLayout.Children.Add(boxView, boxRect);

			currentPerson = db.GetPerson(AppContext.CurrentPersonId);
			couples = db.GetMarriages(currentPerson);
			if (couples.Count > 1)
			{
				// Shows the current person's HusbOrder or WifeOrder plus one, chosen by gender,
				// for example "Spouses § 2 of 3".
				var order = (currentPerson.Gender == (int)Person.GenderType.Male) ? AppContext.CurrentCouple.HusbOrder + 1 : AppContext.CurrentCouple.WifeOrder + 1;

				CustomButton switchSpousesButton = new CustomButton
				{
					Margin = 1,
					BorderWidth = 0,
					CornerRadius = 0,
					Text = SR.Get("Spouses") + "\n§ " + order + " " + SR.Get("of") + " " + couples.Count,
					TextColor = Color.Black,
					TextAlignment = TextAlignment.Center,
					BackgroundColor = Color.White,
				};

				double buttonWidth;
				double buttonHeight;
				// Same sizing rule as the sibling and parent buttons: tablet half width by 44,
				// phone landscape half width by 32, phone portrait three quarters of the width by
				// 32.
				if (Device.Idiom == TargetIdiom.Tablet)
				{
					buttonWidth = rootFrame.Width / 2;
					buttonHeight = 44;
				}
				else if (Util.IsLandscape(this))
				{
					buttonWidth = rootFrame.Width / 2;
					buttonHeight = arrowButtonWidth;
				}
				else
				{
					buttonWidth = rootFrame.Width * 3 / 4;
					buttonHeight = arrowButtonWidth;
				}
				switchSpousesButton.WidthRequest = buttonWidth - 2;
				switchSpousesButton.HeightRequest = buttonHeight - 2;
				switchSpousesButton.MaximumWidth = buttonWidth * 0.9;
				switchSpousesButton.MaximumHeight = buttonHeight * 0.9;

				switchSpousesButton.Clicked += (object sender, EventArgs e) =>
				{
					// Clicks are ignored while AppContext.Selecting is set.
					if (!AppContext.Selecting)
						NextMarriage();
				};

				switchSpousesButton.LongPressing += (object sender, MR.Gestures.LongPressEventArgs e) =>
				{
					SpouseLongPress();
				};

				layout = new StackLayout
				{
					Children = { switchSpousesButton },
					Margin = 0,
					BackgroundColor = Color.Black
				};
				// Placed 10 below the spouse box, whose top is 0.
				absoluteLayout.Children.Add(layout, new Rectangle(rootFrame.Left, rootFrame.Height + 10, buttonWidth, buttonHeight));
			}
		}

		/// <summary>
		/// Adds a siblings button near the bottom of the root column. This happens only when the
		/// current person has a parent family with more than one child. It also stores the sibling
		/// list for NextSibling and SiblingLongPress.
		/// </summary>
		void LayoutSiblingSelection(Rectangle rootFrame, double height)
		{
			currentPerson = db.GetPerson(AppContext.CurrentPersonId);
			if (currentPerson == null || (currentPerson.IDMRParents == 0))
				return;

			List<Child> childList;
			children = db.GetChildren(currentPerson.IDMRParents, out childList);

			if (children.Count > 1)
			{
				// Falls back to position 1 if the current person is not in the list.
				var order = 1;
				for (int i = 0; i < children.Count; i++)
				{
					if (children[i].IDIR == currentPerson.IDIR)
					{
						order = i + 1;
						break;
					}
				}

				var siblingsButton = new CustomButton
				{
					Margin = 1,
					BorderWidth = 0,
					CornerRadius = 0,
					Text = SR.Get("Siblings") + "\n# " + order + " " + SR.Get("of") + " " + children.Count,
					TextColor = Color.Black,
					TextAlignment = TextAlignment.Center,
					BackgroundColor = Color.White
				};

				double buttonWidth;
				double buttonHeight;
				if (Device.Idiom == TargetIdiom.Tablet)
				{
					buttonWidth = rootFrame.Width / 2;
					buttonHeight = 44;
				}
				else if (Util.IsLandscape(this))
				{
					buttonWidth = rootFrame.Width / 2;
					buttonHeight = arrowButtonWidth;
				}
				else
				{
					buttonWidth = rootFrame.Width * 3 / 4;
					buttonHeight = arrowButtonWidth;
				}
				siblingsButton.WidthRequest = buttonWidth - 2;
				siblingsButton.HeightRequest = buttonHeight - 2;
				siblingsButton.MaximumWidth = buttonWidth * 0.9;
				siblingsButton.MaximumHeight = buttonHeight * 0.9;
				siblingsButton.Clicked += (object sender, EventArgs e) =>
				{
					if (!AppContext.Selecting)
						NextSibling();
				};

				siblingsButton.LongPressing += (object sender, MR.Gestures.LongPressEventArgs e) =>
				{
					SiblingLongPress();
				};

				var layout = new StackLayout
				{
					Children = { siblingsButton },
					Margin = 0,
					BackgroundColor = Color.Black
				};
				// The bottom edge sits rootFrame.Height + 10 above the layout's bottom.
				absoluteLayout.Children.Add(layout, new Rectangle(rootFrame.Left, height - rootFrame.Height - buttonHeight - 10, buttonWidth, buttonHeight));

				// Connecting siblings link
				var boxRect = new Rectangle(rootFrame.Left + rootFrame.Width / 4, rootFrame.Bottom, 1, layout.Bounds.Top - rootFrame.Bottom);
				var boxView = new BoxView
				{
					WidthRequest = 1,
					HeightRequest = boxRect.Height,
					Color = Color.Gray
				};
				absoluteLayout.Children.Add(boxView, boxRect);
			}
		}

		/// <summary>
		/// Adds a button to the right of the root that cycles through alternative parent families.
		/// It appears only when GetParents returns more than one family.
		/// </summary>
		void LayoutParentsSelection(Rectangle rootFrame, double height)
		{
			currentPerson = db.GetPerson(AppContext.CurrentPersonId);
			if (currentPerson == null || (currentPerson.IDMRParents == 0))
				return;

			parentList = db.GetParents(currentPerson);

			if (parentList.Count > 1)
			{
				var order = 1;
				for (int i = 0; i < parentList.Count; i++)
				{
					if (parentList[i].IDMR == currentPerson.IDMRParents)
					{
						order = i + 1;
						break;
					}
				}


				var parentsButton = new CustomButton
				{
					Margin = 1,
					BorderWidth = 0,
					CornerRadius = 0,
					Text = string.Format(SR.Get("Parents") + "\n# {0} {1} {2}", order, SR.Get("of"), parentList.Count),
					TextColor = Color.Black,
					TextAlignment = TextAlignment.Center,
					BackgroundColor = Color.White
				};

				double buttonWidth;
				double buttonHeight;
				if (Device.Idiom == TargetIdiom.Tablet)
				{
					buttonWidth = rootFrame.Width / 2;
					buttonHeight = 44;
				}
				else if (Util.IsLandscape(this))
				{
					buttonWidth = rootFrame.Width / 2;
					buttonHeight = arrowButtonWidth;
				}
				else
				{
					buttonWidth = rootFrame.Width * 3 / 4;
					buttonHeight = arrowButtonWidth;
				}
				parentsButton.WidthRequest = buttonWidth - 2;
				parentsButton.HeightRequest = buttonHeight - 2;
				parentsButton.MaximumWidth = buttonWidth * 0.9;
				parentsButton.MaximumHeight = buttonHeight * 0.9;

				parentsButton.Clicked += (object a, EventArgs e) =>
				{
					if (!AppContext.Selecting)
						NextParents();
				};

				parentsButton.LongPressing += (object a, MR.Gestures.LongPressEventArgs e) =>
				{
					ParentsLongPress();
				};

				// Leaves room for the root's picture, using the same size rule as TreeNode.Layout:
				// twice the box height on a tablet, capped at the box width. Example: a phone root
				// of 100×40 gives min(40, 100) + 3 = 43, so the button starts at Right + 49.
				var top = Device.Idiom == TargetIdiom.Tablet ? rootFrame.Height * 2 : rootFrame.Height;
				top = Math.Min(top, rootFrame.Width);
				top += spacing;

				var layout = new StackLayout
				{
					Children = { parentsButton },
					Margin = 0,
					BackgroundColor = Color.Black
				};
				// Vertically centered on the root box.
				absoluteLayout.Children.Add(layout, new Rectangle(rootFrame.Right + top + 6, rootFrame.Top + (rootFrame.Height - buttonHeight) / 2,
					buttonWidth, buttonHeight));
			}
		}

		/// <summary>
		/// Finds the current couple in couples by comparing the order field on the current person's
		/// side, then moves to the next couple cyclically. If no match is found, the index ends
		/// past the end and wraps to 0. Example: with 3 marriages and the current one at index 2,
		/// it switches to index 0.
		/// </summary>
		void NextMarriage()
		{
			int index = 0;
			for (; index < (couples.Count); index++)
			{
				if ((currentPerson.Gender == (int)Person.GenderType.Male && AppContext.CurrentCouple.HusbOrder == couples[index].HusbOrder) ||
					(currentPerson.Gender == (int)Person.GenderType.Female && AppContext.CurrentCouple.WifeOrder == couples[index].WifeOrder))
				{
					break;
				}
			}
			index++;
			if (index >= couples.Count)
				index = 0;

			TraceIt.WriteLine("* Switch to marriage " + couples[index].IDMR.ToString());
			AppContext.UpdateCurrentCouple(couples[index], currentPerson.IDIR);
			UpdateView();
		}

		/// <summary>
		/// Lists the spouse of each marriage with the current one preselected. A negative popup
		/// result means nothing was chosen. Any exception while building the list or showing the
		/// popup is swallowed.
		/// </summary>
		async void SpouseLongPress()
		{
			try
			{
				if (couples.Count < 2)
					return;

				var strings = new List<string>();

				int selectedItem = 0;
				for (var i = 0; i < couples.Count; i++)
				{
					var marriage = couples[i];
					if (currentPerson.Gender == (int)Person.GenderType.Male)
					{
						if (AppContext.CurrentCouple.HusbOrder == marriage.HusbOrder)
							selectedItem = i;
						strings.Add(db.GetPerson(marriage.IDIRWife).ToString(false));
					}
					else
					{
						if (AppContext.CurrentCouple.WifeOrder == marriage.WifeOrder)
							selectedItem = i;
						strings.Add(db.GetPerson(marriage.IDIRHusb).ToString(false));
					}
				}
				await Navigation.PushPopupAsync(new SelectionListPopup(SR.Get("SelectSpouse"), strings.ToArray(), selectedItem, delegate (int selected)
				{
					if (selected >= 0)
					{
						AppContext.UpdateCurrentCouple(couples[selected], currentPerson.IDIR);
						UpdateView();
					}
				}));
			}
			catch (Exception) {}
		}

		/// <summary>
		/// Same cyclic step as NextMarriage over the sibling list. The chosen sibling becomes
		/// current, together with the couple GetMarriage returns for them.
		/// </summary>
		void NextSibling()
		{
			int index = 0;
			while (index < children.Count)
			{
				if (children[index].IDIR == currentPerson.IDIR)
					break;
				index++;
			}

			index++;
			if (index >= children.Count)
				index = 0;

			var person = children[index];
			AppContext.UpdateCurrentCouple(db.GetMarriage(person), person.IDIR);
			UpdateView();
		}

		async void SiblingLongPress()
		{
			if (children.Count < 2)
				return;

			var strings = new List<string>();

			int selectedItem = 0;
			for (var i = 0; i < children.Count; i++)
			{
				var person = children[i];
				if (person.IDIR == currentPerson.IDIR)
					selectedItem = i;
				strings.Add(person.ToString(false));
			}

			await Navigation.PushPopupAsync(new SelectionListPopup(SR.Get("SelectSibling"), strings.ToArray(), selectedItem, delegate (int selected)
			{
				if (selected >= 0)
				{
					var person = children[selected];
					AppContext.UpdateCurrentCouple(db.GetMarriage(person), person.IDIR);
					UpdateView();
				}
			}));
		}

		/// <summary>
		/// Unlike the other navigation methods, this one writes the chosen parent family into the
		/// person's record in the database, so the change persists.
		/// </summary>
		void NextParents()
		{
			int index = 0;
			while (index < (parentList.Count))
			{
				if (parentList[index].IDMR == currentPerson.IDMRParents)
					break;
				index++;
			}
			index++;
			if (index >= parentList.Count)
				index = 0;

			currentPerson.IDMRParents = parentList[index].IDMR;
			db.UpdatePerson(currentPerson);
			UpdateView();
		}

		async void ParentsLongPress()
		{
			// Reloads the list so the popup reflects the database, not the last Layout.
			parentList = db.GetParents(currentPerson);

			if (parentList.Count < 2)
				return;
			
			var strings = new List<string>();

			int selectedItem = 0;
			for (var i = 0; i < parentList.Count; i++)
			{
				var parents = parentList[i];
				if (currentPerson.IDMRParents == parents.IDMR)
					selectedItem = i;
				strings.Add(parents.ToString(0));
			}
			await Navigation.PushPopupAsync(new SelectionListPopup(SR.Get("SelectParents"), strings.ToArray(), selectedItem, delegate (int selected)
			{
				if (selected >= 0)
				{
					currentPerson.IDMRParents = parentList[selected].IDMR;
					db.UpdatePerson(currentPerson);
					UpdateView();
				}
			}));
		}

		/// <summary>
		/// A tap on a filled box opens that person. A tap on an empty box whose child is known,
		/// when the database is writable, offers to add or link a parent. The action is chosen by
		/// the child's gender and by whether the slot is the father's or the mother's. Errors are
		/// written to the trace.
		/// </summary>
		async void SelectNode(TreeNode treeNode)
		{
			try
			{
				if (treeNode.NodePerson != null)
				{
					await PushPageAsync(new PersonView(treeNode.NodePerson, false));
				}
				else
				{
					if (treeNode.ChildNode.NodePerson != null && !db.ReadOnly)
					{
						Person.Action action;
						if (treeNode.ChildNode.NodePerson.Gender == (int)Person.GenderType.Male)
							action = (treeNode.IsFatherNode) ? Person.Action.AddFatherToHusband : Person.Action.AddMotherToHusband;
						else
							action = (treeNode.IsFatherNode) ? Person.Action.AddFatherToWife : Person.Action.AddMotherToWife;

						var title = SR.GetForGender("XAddParent", treeNode.IsFatherNode);
						var result = await DisplayActionSheet(title, SR.Get("Cancel"), null, Util.GetAddButtons());
						if (result == SR.Get("AddNewPerson"))
						{
							AddNewPerson(action, treeNode.ChildNode.NodePerson, new UpdateView(UpdateView));
						}
						else if (result == SR.Get("LinkExistingPerson"))
						{
							LinkExistingPerson(action, treeNode.ChildNode.NodePerson, new UpdateView(UpdateView));
						}
					}
				}
			}
			catch (Exception ex)
			{
				TraceIt.WriteException(ex);
			}
		}

		/// <summary>
		/// A long press on a filled ancestor box makes that person current, within the couple
		/// recorded as their child's parents. The root is ignored because it has no ChildNode.
		/// </summary>
		void SelectCurrent(TreeNode treeNode)
		{
			if (treeNode.NodePerson != null && treeNode.ChildNode != null)
			{
				var child = treeNode.ChildNode.NodePerson;

				AppContext.UpdateCurrentCouple(db.GetMarriage(child.IDMRParents), treeNode.NodePerson.IDIR);

				UpdateView();
			}
		}

		/// <summary>
		/// One box of the chart. ChildNode points one generation toward the root, and FatherNode
		/// and MotherNode point toward ancestors.
		/// </summary>
		public class TreeNode
		{
			readonly Database db = AppContext.DB;

			internal CustomButton NodeButton;
			/// <summary>
			/// Only created for the root (left arrow) and last-column (right arrow) nodes.
			/// </summary>
			StackLayout arrowButton;
			/// <summary>
			/// Only set for a root person with an image in the database.
			/// </summary>
			CachedImage image;

			/// <summary>
			/// Set to the box rectangle by PedigreeView.Layout, then overwritten in Layout with the
			/// connector rectangle once the box is placed.
			/// </summary>
			internal Rectangle Bounds;

			internal int Generation;
			internal Person NodePerson;
			internal TreeNode FatherNode;
			internal TreeNode MotherNode;

			BoxLink boxLink;

			/// <summary>
			/// Children of the current couple, loaded once on the root's first Layout. childList is
			/// what the left arrow passes to MoveLeft.
			/// </summary>
			List<Person> children;
			List<Child> childList;

			internal TreeNode ChildNode;
			internal bool IsFatherNode;

			PedigreeView pvc;
			Rectangle arrowButtonBounds;
			Rectangle imageButtonBounds;

			public TreeNode(PedigreeView pvc, TreeNode childNode, Person person, bool isFatherNode)
			{
				this.pvc = pvc;

				ChildNode = childNode;
				NodePerson = person;
				IsFatherNode = isFatherNode;

				// The root has no child node and is generation 0. Every parent is one generation
				// above its child.
				if (childNode == null)
					Generation = 0;
				else
					Generation = childNode.Generation + 1;

				NodeButton = new CustomButton
				{
					CommandParameter = person,
					BorderWidth = 0,
					CornerRadius = 0,
					Margin = 1,
					TextAlignment = TextAlignment.Center,
					BackgroundColor = Color.White
				};

				NodeButton.Clicked += (sender, e) =>
				{
					pvc.SelectNode(this);
				};

				NodeButton.LongPressing += (object sender, MR.Gestures.LongPressEventArgs e) =>
				{
					pvc.SelectCurrent(this);
				};



				if (Generation == 0)
				{
					MR.Gestures.Image imageLeft = new MR.Gestures.Image
					{
						Source = ImageSource.FromFile("arrow_left.png"),
						BackgroundColor = Color.White,
						VerticalOptions = LayoutOptions.FillAndExpand
					};

					// Down and Up only switch the arrow background as press feedback. Tapping
					// performs the move.
					imageLeft.Down += (sender, e) =>
					{
						arrowButton.BackgroundColor = Color.Silver;
					};

					imageLeft.Up += (sender, e) =>
					{
						arrowButton.BackgroundColor = Color.White;
					};

					imageLeft.Tapping += (sender, e) =>
					{
						pvc.MoveLeft(this, childList);
					};

					arrowButton = new StackLayout
					{
						Children = { imageLeft },
						Padding = 1,
						BackgroundColor = Color.Black
					};

					if (person != null)
					{
						ImageInfo info = db.GetImageForPerson(person.IDIR);
						if (info != null)
						{
							Picture picture = new Picture
							{
								Info = info,
								Source = Util.GetImageSourceFF(info)
							};

							image = new CachedImage()
							{
								Source = picture.Source,
								Aspect = Aspect.AspectFit,
								BackgroundColor = Color.Transparent,
								BitmapOptimizations = true,
								DownsampleWidth = Util.GetMaxSize(pvc),
								DownsampleHeight = Util.GetMaxSize(pvc),
								CacheKeyFactory = new CacheKeyFactory(picture)
							};

							TapGestureRecognizer tapGesture = new TapGestureRecognizer();
							image.GestureRecognizers.Add(tapGesture);

							tapGesture.Tapped += (sender, e) => pvc.ShowPersonPicture(person);
						}
					}
				} // if (Generation == 0)
				else if (Generation == pvc.generations - 1)
				{
					MR.Gestures.Image imageRight = new MR.Gestures.Image
					{
						Source = ImageSource.FromFile("arrow_right.png"),
						BackgroundColor = Color.White,
						VerticalOptions = LayoutOptions.FillAndExpand
					};

					imageRight.Down += (sender, e) =>
					{
						arrowButton.BackgroundColor = Color.Silver;
					};

					imageRight.Up += (sender, e) =>
					{
						arrowButton.BackgroundColor = Color.White;
					};

					imageRight.Tapping += (sender, e) =>
					{
						pvc.MoveRight(this);
					};

					arrowButton = new StackLayout
					{
						Children = { imageRight },
						Padding = 1,
						BackgroundColor = Color.Black
					};
				}
			}

			/// <summary>
			/// Adds this node's views to the parent view's absolute layout at Bounds, then draws
			/// the L-shaped connector to its child. The child's wrapper must already be in the
			/// layout.
			/// </summary>
			public void Layout()
			{
				StackLayout layout;

				if (NodePerson != null)
				{
					NodeButton.Text = (Device.Idiom == TargetIdiom.Tablet) ? Util.GetNameDate(NodePerson) : NodePerson.ToString(true);
					NodeButton.TextColor = Util.GetPersonColor(NodePerson);
					NodeButton.WidthRequest = Bounds.Width - 2;
					NodeButton.HeightRequest = Bounds.Height - 2;
					NodeButton.MaximumWidth = Bounds.Width;
					NodeButton.MaximumHeight = Bounds.Height;
					NodeButton.VerticalOptions = LayoutOptions.CenterAndExpand;

					layout = new StackLayout
					{
						Children = { NodeButton },
						Margin = 0,
						BackgroundColor = Color.Black
					};
					pvc.absoluteLayout.Children.Add(layout, Bounds);

					if (Generation == 0)
					{
						// Loaded once per node instance, so a later Layout without BuildTree
						// reuses the earlier list.
						if (children == null)
							children = db.GetChildren(AppContext.CurrentCouple.IDMR, out childList);

						if (children.Count > 0)
						{
							arrowButtonBounds = new Rectangle(0, Bounds.Y + 1, arrowButtonWidth, Bounds.Height - 2);
							pvc.absoluteLayout.Children.Add(arrowButton, arrowButtonBounds);
						}

						if (image != null)
						{
							double sizeRequest = (Device.Idiom == TargetIdiom.Tablet) ? Bounds.Height * 2 : Bounds.Height;
							sizeRequest = Math.Min(sizeRequest, Bounds.Width);
							// Square picture to the right of the root, vertically centered on it.
							// Example: a tablet box of 120×40 gives min(80, 120) = 80, placed 20
							// above the box top.
							imageButtonBounds = new Rectangle(Bounds.Right + 3, Bounds.Top - (sizeRequest - Bounds.Height) / 2, sizeRequest, sizeRequest);
							image.WidthRequest = sizeRequest;
							image.HeightRequest = sizeRequest;
							image.DownsampleWidth = sizeRequest;

							pvc.absoluteLayout.Children.Add(image, imageButtonBounds);
						}
					}
					else if (Generation == pvc.generations - 1 && NodePerson.IDMRParents != 0)
					{
						var arrowRect = new Rectangle(Bounds.Right + 3, Bounds.Y + 1, arrowButtonWidth, Bounds.Height - 2);
						pvc.absoluteLayout.Children.Add(arrowButton, arrowRect);
					}

					if (Generation != 0)
						boxLink = new BoxLink();
				}
				else
				{
					// Empty root slot. A placeholder is shown, and tapping it goes through
					// SelectNode.
					if (ChildNode == null) // adding root
					{
						NodeButton.Text = SR.GetForGender("XAddSpouse", true);
						NodeButton.WidthRequest = Bounds.Width - 2;
						NodeButton.HeightRequest = Bounds.Height - 2;
						NodeButton.MaximumWidth = Bounds.Width * 0.6;
						NodeButton.MaximumHeight = Bounds.Height * 0.6;
						NodeButton.TextColor = Color.FromHex("#AAAAAA");

						layout = new StackLayout
						{
							Children = { NodeButton },
							Margin = 0,
							BackgroundColor = Color.Black
						};
						pvc.absoluteLayout.Children.Add(layout, Bounds);
					}
					else
					{
						NodeButton.WidthRequest = Bounds.Width - 2;
						NodeButton.HeightRequest = Bounds.Height - 2;
						NodeButton.MaximumWidth = Bounds.Width * 0.6;
						NodeButton.MaximumHeight = Bounds.Height * 0.6;

						if (ChildNode.NodePerson != null && !db.ReadOnly)
						{
							NodeButton.Text = SR.GetForGender("XAddParent", IsFatherNode);
							NodeButton.TextColor = Color.FromHex("#AAAAAA");

							layout = new StackLayout
							{
								Children = { NodeButton },
								Margin = 0,
								BackgroundColor = Color.Black
							};
							pvc.absoluteLayout.Children.Add(layout, Bounds);

							boxLink = new BoxLink();
						}
						else
						{
							// The slot cannot be filled, so a transparent button only keeps the
							// position. No connector is drawn.
							NodeButton.BorderColor = Color.Transparent;
							NodeButton.BackgroundColor = Color.Transparent;
							pvc.absoluteLayout.Children.Add(NodeButton, Bounds);
						}
					}
				}

				if (boxLink != null)
				{
					// Bounds of the child's wrapper, despite the variable name.
					var parentRect = ((StackLayout)ChildNode.NodeButton.Parent).Bounds;
					Point point0;
					var myRect = ((StackLayout)NodeButton.Parent).Bounds;

					// Starts at the middle of this box's left edge. In the last column it starts
					// at one third of the height for a box above its child, or two thirds for a
					// box below.
					if (Generation < pvc.generations - 1)
						point0 = new Point(myRect.Left, myRect.Top + myRect.Height / 2);
					else if (parentRect.Top > myRect.Top)
						point0 = new Point(myRect.Left, myRect.Top + myRect.Height / 3);
					else
						point0 = new Point(myRect.Left, myRect.Top + myRect.Height * 2 / 3);

					Point point1;
					// A box above its child (a father) links down to the center of the child's top
					// edge. A box below links up from the child's bottom edge. Bounds becomes the
					// rectangle spanned by the two points, and the vertical and horizontal lines
					// are drawn along its sides.
					if (parentRect.Top > myRect.Top)
					{
						point1 = new Point(parentRect.Left + parentRect.Width / 2, parentRect.Top);
						Bounds = new Rectangle(point1.X, point0.Y, point0.X - point1.X, point1.Y - point0.Y);
						boxLink.LineType = BoxLink.LinkType.TopLeft;
					}
					else
					{
						point1 = new Point(parentRect.Left + parentRect.Width / 2, parentRect.Bottom);
						Bounds = new Rectangle(point1.X, point1.Y, point0.X - point1.X, point0.Y - point1.Y);
						boxLink.LineType = BoxLink.LinkType.BottomLeft;
					}

					switch (boxLink.LineType)
					{
					case BoxLink.LinkType.Left:
					{
							var boxView = new BoxView
						{
							WidthRequest = 1,
							HeightRequest = Bounds.Height,
							Color = Color.Gray
						};
						pvc.absoluteLayout.Children.Add(boxView, Bounds);
					}
						break;
						case BoxLink.LinkType.TopLeft:
						{
							var boxView = new BoxView
						{
							WidthRequest = 1,
							HeightRequest = Bounds.Height,
							Color = Color.Gray
						};
						pvc.absoluteLayout.Children.Add(boxView, new Rectangle(Bounds.X, Bounds.Y, 1, Bounds.Height));

							boxView = new BoxView
						{
							WidthRequest = Bounds.Width,
							HeightRequest = 1,
							Color = Color.Gray
						};
						pvc.absoluteLayout.Children.Add(boxView, new Rectangle(Bounds.X, Bounds.Y, Bounds.Width, 1));
					}
						break;
						case BoxLink.LinkType.BottomLeft:
						{
							var boxView = new BoxView
						{
							WidthRequest = 1,
							HeightRequest = Bounds.Height,
							Color = Color.Gray
						};
						pvc.absoluteLayout.Children.Add(boxView, new Rectangle(Bounds.X, Bounds.Y, 1, Bounds.Height));

							boxView = new BoxView
						{
							WidthRequest = Bounds.Width,
							HeightRequest = 1,
							Color = Color.Gray
						};
						pvc.absoluteLayout.Children.Add(boxView, new Rectangle(Bounds.X, Bounds.Bottom, Bounds.Width, 1));
					}
						break;
					}
				}
			}
		}
	}
}
